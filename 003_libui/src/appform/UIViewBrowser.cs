using System;
using System.Windows.Forms;
using lib.ui.control;

namespace lib.ui.appform
{
	/// <summary>
	/// A screen that shows a web page.
	/// </summary>
	public class UIViewBrowser : UIView
	{
		private UIBrowser browser;

		public UIViewBrowser()
		{
			browser=new UIBrowser();
			browser.Dock=DockStyle.Fill;
			Controls.Add(browser);
		}

		public void gotoURL(string a_url)
		{
			browser.Navigate(a_url);
		}
	}

	/// <summary>
	/// A dialog that shows a web page with an OK button under it.
	/// </summary>
	public class UIViewBrowerPageDialog : UIView
	{
		private UIViewBrowser viewBrowser;
		private UIButton btnOK;

		public UIViewBrowerPageDialog()
		{
			viewBrowser=new UIViewBrowser();
			btnOK=new UIButton();
			viewBrowser.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
			viewBrowser.SetBounds(4, 4, 592, 356);
			btnOK.Anchor=AnchorStyles.Bottom;
			btnOK.SetBounds(262, 366, 76, 26);
			btnOK.Text="=Btn.OK";
			btnOK.Click+=new EventHandler(btnOK_Click);
			Size=new System.Drawing.Size(600, 396);
			Controls.AddRange(new Control[] {btnOK, viewBrowser});
		}

		public void setUrl(string a_url)
		{
			viewBrowser.gotoURL(a_url);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			FindForm().DialogResult=DialogResult.OK;
		}
	}
}
