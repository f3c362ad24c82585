using System;
using System.ComponentModel;
using lib.ui.control;
using lib.ui.form;
using lib.util;

namespace lib.ui.appform
{
	/// <summary>
	/// A function of the main window's menu, from one row of the user's functions: choosing its
	/// menu item performs it, and performing it opens the function (startFunction) unless the
	/// main window gives it a task of its own. pushed checks its menu item.
	/// </summary>
	public class UIMainFormTaskAction : UITaskAction
	{
		private UIMainForm _mainForm=null;
		public string func_code=null;
		public string eng_name=null;
		public int maxNumOfWindow=0;
		public bool isPasswordProtected=false;
		public bool isHideMenu=false;
		public string func_class_name=null;
		public string func_class_init_param=null;
		private UIMenuItem _menuItem=null;

		public UIMainFormTaskAction()
		{
		}

		public UIMainFormTaskAction(IContainer a_container) : base(a_container)
		{
		}

		[Browsable(false)]
		public UIMainForm mainForm
		{
			get { return _mainForm; }
			set { _mainForm=value; }
		}

		[Browsable(false)]
		public UIMenuItem menuItem
		{
			get { return _menuItem; }
			set
			{
				_menuItem=value;
				_menuItem.Click+=new EventHandler(menuItem_Click);
				refreshState();
			}
		}

		private void menuItem_Click(object sender, EventArgs e)
		{
			onActionPerformed(EventArgs.Empty);
		}

		protected override void refreshState()
		{
			base.refreshState();
			if (_menuItem!=null)
				_menuItem.check(pushed);
		}

		/// <summary>
		/// Opens this function in the main window; an error is shown to the user.
		/// </summary>
		public void startFunction(object sender, EventArgs e)
		{
			try
			{
				_mainForm.startFunction(func_code);
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(_mainForm, ex);
			}
		}
	}

	public class UIMainFormTaskActions : UITaskActions
	{
		public UIMainFormTaskActions()
		{
		}

		public UIMainFormTaskActions(IContainer a_container) : base(a_container)
		{
		}
	}
}
