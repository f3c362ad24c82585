using System.ComponentModel;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A label whose text, when it starts with "=", is a message key shown in the current
	/// language.
	/// </summary>
	public class UILabel : Label, UIControl
	{
		private string resKey=null;
		private string _bindingDataMember=null;

		public UILabel()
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

		[DefaultValue(null)]
		public string bindingDataMember
		{
			get { return _bindingDataMember; }
			set { _bindingDataMember=value; }
		}

		/// <summary>
		/// Shows the message key of the text again, in the language chosen since.
		/// </summary>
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
