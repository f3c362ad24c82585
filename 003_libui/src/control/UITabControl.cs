using System.Collections;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A tab control whose pages' "=" texts are message keys, and that passes initializeUI on to
	/// the controls on its pages.
	/// </summary>
	public class UITabControl : TabControl, UIControl
	{
		private IDictionary resKeys=new Hashtable();

		public UITabControl()
		{
		}

		public virtual void initializeUI()
		{
			foreach (TabPage page in TabPages)
			{
				if (page.Text.StartsWith("="))
					resKeys[page]=page.Text;
				if (resKeys.Contains(page))
					page.Text=ClientLib.getLocalizedString(this, (string) resKeys[page]);
				foreach (Control control in page.Controls)
				{
					UIControl ui=control as UIControl;
					if (ui!=null)
						ui.initializeUI();
				}
			}
		}
	}
}
