/*
 * Locks the application behind a borderless form that covers the primary screen and refuses to
 * close. The unlock button asks the server's security service to check the logged-on user's
 * password. Only after that call returns is the closing guard lifted and the form closed with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lib.info;
using lib.service;
using lib.ui.control;
using lib.util;

namespace lib.ui.appform
{
	/// <summary>
	/// Covers the whole screen, and so the main window, until the logged-on user's password is
	/// entered; the server checks it.
	/// </summary>
	public class UIViewLockScreen : UIView
	{
		private UILabel lblLocked;
		private UITextBox txtPwd;
		private UIButton btnUnlock;
		private Panel panel;
		/// <summary>
		/// Stays false, so form_Closing cancels every close, until a password check returns.
		/// </summary>
		private bool unlocked=false;

		public UIViewLockScreen()
		{
			lblLocked=new UILabel();
			txtPwd=new UITextBox();
			btnUnlock=new UIButton();
			lblLocked.SetBounds(0, 0, 320, 48);
			lblLocked.TextAlign=ContentAlignment.MiddleCenter;
			lblLocked.Text=ClientInfo.msg("UIViewLockScreen.Locked", ClientInfo.CurrentLogonUser);
			txtPwd.SetBounds(60, 56, 200, 22);
			txtPwd.PasswordChar='*';
			btnUnlock.SetBounds(122, 88, 76, 26);
			btnUnlock.Text="=UIViewLockScreen.Unlock";
			btnUnlock.Click+=new EventHandler(btnUnlock_Click);
			panel=new Panel();
			panel.Size=new Size(320, 120);
			panel.Controls.AddRange(new Control[] {lblLocked, txtPwd, btnUnlock});
			Controls.Add(panel);
			Size=new Size(320, 120);
			BackColor=SystemColors.AppWorkspace;
		}

		/// <summary>
		/// Makes the form a borderless one over the whole screen that only unlocking closes.
		/// </summary>
		public override void initializeUIForm()
		{
			Form form=FindForm();
			form.ControlBox=false;
			form.FormBorderStyle=FormBorderStyle.None;
			form.StartPosition=FormStartPosition.Manual;
			form.Bounds=Screen.PrimaryScreen.Bounds;
			form.Closing+=new CancelEventHandler(form_Closing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Centres the panel: a 1920x1080 view puts it at (800, 480). The null check covers
			// resizes that come before panel exists.
			if (panel!=null)
				panel.Location=new Point((Width-panel.Width)/2, (Height-panel.Height)/2);
		}

		private void form_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel=!unlocked;
		}

		private void btnUnlock_Click(object sender, EventArgs e)
		{
			ISecurityService service=(ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			service.checkUserPassword("DEFAULT", ClientInfo.CurrentLogonUser, txtPwd.Text);
			// Set before DialogResult, because closing the form raises Closing, which cancels
			// while unlocked is false. If the check throws, neither line runs and UIButton shows
			// the error.
			unlocked=true;
			FindForm().DialogResult=DialogResult.OK;
		}
	}
}
