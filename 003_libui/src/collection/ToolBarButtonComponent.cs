/*
 * Holds a reference to a Windows Forms Button through the control property as a designer-visible
 * component, plus an event-args class that carries one such component. The container-taking
 * constructor registers the instance with that container before initialising.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using lib.ui.control;

namespace lib.ui.collection
{

	//--------------------------------------------
	[Serializable]
		[DesignTimeVisible(false)]
	public class ToolBarButtonComponent : Component
	{
		private System.Windows.Forms.Button _control = null;
		private System.ComponentModel.Container components = null; //required for VS' Het Component

		//----------------------------------
		public ToolBarButtonComponent( IContainer container )
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		//-----------------------------
		public ToolBarButtonComponent()
		{
			///
			/// This call is needed by the VS designer.
			///
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		[DefaultValue(null)]
		public System.Windows.Forms.Button control
		{
			get
			{
				return _control;
			}
			set
			{
				_control = value;
			}
		}
	}

    public class ToolBarButtonComponentCollectionEventArgs : EventArgs
    {
		public ToolBarButtonComponent component;

		/// <summary>
		/// Stores the given component as is, without a null check, so handlers may receive null.
		/// </summary>
		public ToolBarButtonComponentCollectionEventArgs(ToolBarButtonComponent a_component)
        {
			component = a_component;
        }
    }
}
