using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A link whose text, when it starts with "=", is a message key shown in the current language.
	/// </summary>
	public class UILinkLabel : LinkLabel, UIControl
	{
		private string resKey=null;

		public UILinkLabel()
		{
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				resKey=value!=null && value.StartsWith("=")?value:null;
				base.Text=ClientLib.getLocalizedString(this, value);
			}
		}

		public void refreshLanguage()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
		}

		public virtual void initializeUI()
		{
			refreshLanguage();
		}
	}
}
