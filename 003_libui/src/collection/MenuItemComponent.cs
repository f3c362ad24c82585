using System;
using System.ComponentModel;
using System.Windows.Forms;

using lib.ui.control;

namespace lib.ui.collection
{

	//--------------------------------------------
	[Serializable]
		[DesignTimeVisible(false)]
	public class MenuItemComponent : Component
	{
		/// <summary>
		/// Holds a Button, typed the same as in ButtonComponent.
		/// </summary>
		private System.Windows.Forms.Button _control = null;
		private System.ComponentModel.Container components = null; //required for VS' Het Component

		//----------------------------------
		public MenuItemComponent( IContainer container )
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
		public MenuItemComponent()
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

    public class MenuItemComponentCollectionEventArgs : EventArgs
    {
		public MenuItemComponent component;

		public MenuItemComponentCollectionEventArgs(MenuItemComponent a_component)
        {
			component = a_component;
        }
    }

	/// <summary>
	/// Raises ComponentAdded and ComponentRemoved from its own Add, AddRange, Insert and Remove.
	/// The base Clear and RemoveAt raise neither event.
	/// </summary>
	public class MenuItemComponentCollection : System.Collections.CollectionBase 
	{
		public event MenuItemComponentCollectionEventHandler ComponentAdded;
		public event MenuItemComponentCollectionEventHandler ComponentRemoved;

		protected void OnComponentAdded(MenuItemComponentCollectionEventArgs e)
		{
			if (ComponentAdded != null)
				ComponentAdded(this, e);
		}

		protected void OnComponentRemoved(MenuItemComponentCollectionEventArgs e)
		{
			if (ComponentRemoved != null)
				ComponentRemoved(this, e);
		}

		public void Remove(MenuItemComponent C) 
		{
			// Remove is an exisisting public method part of the CollectionBase class.
			// By default this method is not virtual, 
			// but you can create a new Remove method to shadow the base
			// implementation.

			List.Remove(C) ;
			// List.Remove throws if the item is missing, so no event is raised for it.
			OnComponentRemoved(new MenuItemComponentCollectionEventArgs(C)) ;
		}

		public int Add(MenuItemComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			int ret = List.Add(C);

			OnComponentAdded(new MenuItemComponentCollectionEventArgs(C));

			return ret;
		}


		public void AddRange(MenuItemComponent[] C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			for (int i=0; i<C.Length; i++)
			{
				List.Add(C[i]) ;
				// The event is raised per element. A null element throws after the earlier
				// elements are already added and announced.
				OnComponentAdded(new MenuItemComponentCollectionEventArgs(C[i]));
			}

		}

		public void Insert(int index, MenuItemComponent C) 
		{
			// By default the Add method is not virtual.
			// Create a new Add method to shadow the base
			// implementation.
			List.Insert(index, C);
			// Insert raises the same event as Add, so handlers cannot tell the two apart.
			OnComponentAdded(new MenuItemComponentCollectionEventArgs(C));
            
		}

        public MenuItemComponent this[int index] 
        {
            get 
            {
                return (MenuItemComponent)List[index];
            }
        }

		//------------



	}
    

}
