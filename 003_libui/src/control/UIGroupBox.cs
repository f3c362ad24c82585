using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A group box whose "=" text is a message key, and that passes initializeUI on to the
	/// controls inside it.
	/// </summary>
	public class UIGroupBox : GroupBox, UIControl
	{
		private string resKey=null;

		public UIGroupBox()
		{
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				resKey=value!=null && value.StartsWith("=") ? value : null;
				base.Text=ClientLib.getLocalizedString(this, value);
			}
		}

		public virtual void initializeUI()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
			foreach (Control control in Controls)
			{
				UIControl ui=control as UIControl;
				if (ui!=null)
					ui.initializeUI();
			}
		}
	}
}
