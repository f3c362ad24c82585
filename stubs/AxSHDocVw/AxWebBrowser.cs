// Stand-in for AxSHDocVw.AxWebBrowser (the Internet Explorer WebBrowser ActiveX control) and its
// StatusTextChange event: a control that keeps the address it was sent to, shows it in a label,
// and reports the address it opens as its status text.
using System;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string a_text)
		{
			text = a_text;
		}
	}

	public class AxWebBrowser : Control
	{
		private string locationURL = "";
		private Label addressLabel = new Label();

		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;

		public AxWebBrowser()
		{
			addressLabel.Dock = DockStyle.Fill;
			Controls.Add(addressLabel);
		}

		/// the address last navigated to
		public string LocationURL
		{
			get { return locationURL; }
		}

		public void Navigate(string a_url)
		{
			locationURL = a_url;
			addressLabel.Text = a_url;
			if (StatusTextChange != null) {
				StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(a_url));
			}
		}
	}
}
