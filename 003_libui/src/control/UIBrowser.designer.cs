using System.Windows.Forms;
using System;
using AxSHDocVw;

namespace lib.ui.control
{
	public class UIBrowser : AxWebBrowser
	{
		public event EventHandler StatusTextChanged;

		public UIBrowser() {
			StatusTextChange += new DWebBrowserEvents2_StatusTextChangeEventHandler(browser_StatusTextChange);
		}

		private void browser_StatusTextChange(object sender, DWebBrowserEvents2_StatusTextChangeEvent e) {
			if (StatusTextChanged != null) {
				StatusTextChanged(sender, EventArgs.Empty);
			}
		}
	}
}
