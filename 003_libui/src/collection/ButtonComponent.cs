using System;
using System.ComponentModel;
using System.Windows.Forms;

using lib.ui.control;

namespace lib.ui.collection
{

	//--------------------------------------------
	[Serializable]
		[DesignTimeVisible(false)]
	public class ButtonComponent : Component
	{
		/// <summary>
		/// Lets the designer keep a Button reference as a list entry.
		/// </summary>
		private System.Windows.Forms.Button _control = null;
		private System.ComponentModel.Container components = null; //required for VS' Het Component

		//----------------------------------
		public ButtonComponent( IContainer container )
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// Adding to the container makes the container dispose this component along with its
			// other components.
			InitializeComponent();
		}

		//-----------------------------
		public ButtonComponent()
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

    public class ButtonComponentCollectionEventArgs : EventArgs
    {
		public ButtonComponent component;

		public ButtonComponentCollectionEventArgs(ButtonComponent a_component)
        {
			component = a_component;
        }
    }

	/// <summary>
	/// Raises ComponentAdded and ComponentRemoved from its own Add, AddRange, Insert and Remove.
	/// The base Clear and RemoveAt raise neither event.
	/// </summary>
	public class ButtonComponentCollection : System.Collections.CollectionBase 
	{
		public event ButtonComponentCollectionEventHandler ComponentAdded;
		public event ButtonComponentCollectionEventHandler ComponentRemoved;

		protected void OnComponentAdded(ButtonComponentCollectionEventArgs e)
		{
			if (ComponentAdded != null)
				ComponentAdded(this, e);
		}

		protected void OnComponentRemoved(ButtonComponentCollectionEventArgs e)
		{
			if (ComponentRemoved != null)
				ComponentRemoved(this, e);
		}

		public void Remove(ButtonComponent C) 
		{
			// Remove is an exisisting public method part of the CollectionBase class.
			// By default this method is not virtual, 
			// but you can create a new Remove method to shadow the base
			// implementation.

			List.Remove(C) ;
			// List.Remove throws if the item is missing, so no event is raised for it.
			OnComponentRemoved(new ButtonComponentCollectionEventArgs(C)) ;
		}

		public int Add(ButtonComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			int ret = List.Add(C);

			// A null item makes List.Add throw before the event is raised.
			OnComponentAdded(new ButtonComponentCollectionEventArgs(C));

			return ret;
		}


		public void AddRange(ButtonComponent[] C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			for (int i=0; i<C.Length; i++)
			{
				List.Add(C[i]) ;
				// The event is raised per element. A null element throws after the earlier
				// elements are already added and announced.
				OnComponentAdded(new ButtonComponentCollectionEventArgs(C[i]));
			}

		}

		public void Insert(int index, ButtonComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			List.Insert(index, C);
			// Insert raises the same event as Add, so handlers cannot tell the two apart.
			OnComponentAdded(new ButtonComponentCollectionEventArgs(C));
            
		}

        /// <summary>
        /// Read-only; items are changed only through Add, Insert and Remove.
        /// </summary>
        public ButtonComponent this[int index] 
        {
            get 
            {
                return (ButtonComponent)List[index];
            }
        }

		//------------



	}
    

}
