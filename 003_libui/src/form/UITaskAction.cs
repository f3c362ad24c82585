using System;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.form
{
	/// <summary>
	/// One task of a screen: its text, icon, tip and shortcut key, the toolbar button that shows
	/// it, and the ActionPerformed event that does it. Texts starting with "=" are message keys,
	/// taken in the current language when they are set.
	/// </summary>
	public class UITaskAction : Component
	{
		private string _text=null;
		private string _imageName=null;
		private string _toolTipText=null;
		private bool _causeValidation=true;
		private bool _showToolBarButton=true;
		private bool _visible=true;
		private bool _enabled=true;
		private bool _pushed=false;
		private Keys _shortCutKey=Keys.None;
		private ToolBarButton _toolBarButton=null;

		public event EventHandler ActionPerformed;

		public UITaskAction()
		{
		}

		public UITaskAction(IContainer a_container)
		{
			a_container.Add(this);
		}

		[DefaultValue(null)]
		public string text
		{
			get { return _text; }
			set
			{
				_text=ClientLib.getLocalizedString(this, value);
				refreshState();
			}
		}

		[DefaultValue(null)]
		public string toolTipText
		{
			get { return _toolTipText; }
			set
			{
				_toolTipText=ClientLib.getLocalizedString(this, value);
				refreshState();
			}
		}

		[DefaultValue(null)]
		public string imageName
		{
			get { return _imageName; }
			set { _imageName=value; }
		}

		/// <summary>
		/// When true the screen makes its active control validate its input before the task runs.
		/// </summary>
		[DefaultValue(true)]
		public bool causeValidation
		{
			get { return _causeValidation; }
			set { _causeValidation=value; }
		}

		[DefaultValue(true)]
		public bool showToolBarButton
		{
			get { return _showToolBarButton; }
			set { _showToolBarButton=value; }
		}

		[DefaultValue(Keys.None)]
		public Keys shortCutKey
		{
			get { return _shortCutKey; }
			set { _shortCutKey=value; }
		}

		[DefaultValue(true)]
		public bool visible
		{
			get { return _visible; }
			set
			{
				_visible=value;
				refreshState();
			}
		}

		[DefaultValue(true)]
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled=value;
				refreshState();
			}
		}

		[DefaultValue(false)]
		public bool pushed
		{
			get { return _pushed; }
			set
			{
				_pushed=value;
				refreshState();
			}
		}

		/// <summary>
		/// The button that shows this task; it takes the task's text, tip and state.
		/// </summary>
		[Browsable(false)]
		public ToolBarButton toolBarButton
		{
			get { return _toolBarButton; }
			set
			{
				_toolBarButton=value;
				refreshState();
			}
		}

		/// <summary>
		/// Shows the task's text, tip and state where it appears.
		/// </summary>
		protected virtual void refreshState()
		{
			if (_toolBarButton!=null)
			{
				_toolBarButton.Text=_text;
				_toolBarButton.ToolTipText=_toolTipText;
				_toolBarButton.Visible=_visible;
				_toolBarButton.Enabled=_enabled;
				_toolBarButton.Pushed=_pushed;
			}
		}

		public void onActionPerformed(EventArgs e)
		{
			if (ActionPerformed!=null)
				ActionPerformed(this, e);
		}
	}

	/// <summary>
	/// The tasks of a screen, in order.
	/// </summary>
	public class UITaskActions : Component
	{
		private UITaskActionCollection _actions=new UITaskActionCollection();

		public UITaskActions()
		{
		}

		public UITaskActions(IContainer a_container)
		{
			a_container.Add(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UITaskActionCollection actions
		{
			get { return _actions; }
		}

		/// <summary>
		/// Adds the tasks of a_actions after these.
		/// </summary>
		public void addTaskActions(UITaskActions a_actions)
		{
			foreach (UITaskAction action in a_actions.actions)
				_actions.Add(action);
		}
	}
}
