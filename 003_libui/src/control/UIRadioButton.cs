/*
 * Stores a "=" text as its key when set, so that initializeUI, called once the screen is built,
 * can show that key again in the current language.
 */
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A radio button whose "=" text is a message key.
	/// </summary>
	public class UIRadioButton : RadioButton, UIControl
	{
		private string resKey=null;

		public UIRadioButton()
		{
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				// A plain or null text clears the stored key, so initializeUI leaves that text
				// unchanged.
				resKey=value!=null && value.StartsWith("=") ? value : null;
				base.Text=ClientLib.getLocalizedString(this, value);
			}
		}

		public virtual void initializeUI()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
		}
	}
}
