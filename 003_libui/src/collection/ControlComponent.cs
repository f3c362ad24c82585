using System;
using System.ComponentModel;
using System.Windows.Forms;

using lib.ui.control;

namespace lib.ui.collection
{

	//--------------------------------------------
	[Serializable]
		[DesignTimeVisible(false)]
	public class ControlComponent : Component
	{
		private bool _isSearchControl = false;
		private string _searchColumn = null;
		/// <summary>
		/// Holds one Control. Here a ControlComponent is listed in keyFieldControls and points at
		/// txtCode.
		/// </summary>
		private System.Windows.Forms.Control _control = null;
		private System.ComponentModel.Container components = null; //required for VS' Het Component

		//----------------------------------
		public ControlComponent( IContainer container )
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
		public ControlComponent()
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
		public System.Windows.Forms.Control control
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
		/// <summary>
		/// Null by default. Stored as is and not read in this class.
		/// </summary>
		[DefaultValue(null)]
		public string searchColumn
		{
			get
			{
				return _searchColumn;
			}
			set
			{
				_searchColumn = value;
			}
		}
		/// <summary>
		/// False by default. Stored as is and not read in this class.
		/// </summary>
		[DefaultValue(false)]
		public bool isSearchControl
		{
			get
			{
				return _isSearchControl;
			}
			set
			{
				_isSearchControl = value;
			}
		}

	}

    public class ControlComponentCollectionEventArgs : EventArgs
    {
		public ControlComponent component;

		public ControlComponentCollectionEventArgs(ControlComponent a_component)
        {
			component = a_component;
        }
    }

	/// <summary>
	/// Raises ComponentAdded and ComponentRemoved from its own Add, AddRange, Insert and Remove.
	/// The base Clear and RemoveAt raise neither event.
	/// </summary>
	public class ControlComponentCollection : System.Collections.CollectionBase 
	{
		public event ControlComponentCollectionEventHandler ComponentAdded;
		public event ControlComponentCollectionEventHandler ComponentRemoved;

		protected void OnComponentAdded(ControlComponentCollectionEventArgs e)
		{
			if (ComponentAdded != null)
				ComponentAdded(this, e);
		}

		protected void OnComponentRemoved(ControlComponentCollectionEventArgs e)
		{
			if (ComponentRemoved != null)
				ComponentRemoved(this, e);
		}

		public void Remove(ControlComponent C) 
		{
			// Remove is an exisisting public method part of the CollectionBase class.
			// By default this method is not virtual, 
			// but you can create a new Remove method to shadow the base
			// implementation.

			List.Remove(C) ;
			// List.Remove throws if the item is missing, so no event is raised for it.
			OnComponentRemoved(new ControlComponentCollectionEventArgs(C)) ;
		}

		public int Add(ControlComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			int ret = List.Add(C);

			OnComponentAdded(new ControlComponentCollectionEventArgs(C));

			return ret;
		}


		public void AddRange(ControlComponent[] C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			for (int i=0; i<C.Length; i++)
			{
				List.Add(C[i]) ;
				// The event is raised per element. A null element throws after the earlier
				// elements are already added and announced.
				OnComponentAdded(new ControlComponentCollectionEventArgs(C[i]));
			}

		}

		public void Insert(int index, ControlComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			List.Insert(index, C);
			// Insert raises the same event as Add, so handlers cannot tell the two apart.
			OnComponentAdded(new ControlComponentCollectionEventArgs(C));
            
		}

        public ControlComponent this[int index] 
        {
            get 
            {
                return (ControlComponent)List[index];
            }
        }

		//------------



	}
    

}
