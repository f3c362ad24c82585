/*
 * Lets the logged-on user change their own password. The constructor builds the controls, then
 * fills the read-only user box from the current logon user. The OK button runs
 * tbSave_ActionPerformed. It checks the new-password fields locally, verifies the old password
 * with the security service, sets the new one, clears the boxes and closes with DialogResult.OK.
 * Any failure goes to the shared error handler and leaves the view open with its text intact.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace lib.ui.appform {
	/// <summary>
	/// Summary description for UIViewChangePassword.
	/// </summary>
	public class UIViewChangePassword : lib.ui.form.UIFunctionFormView {
		private lib.ui.control.UILabel uiLabel4;
		private lib.ui.control.UITextBox txtRetypePwd;
		private lib.ui.control.UITextBox txtNewPwd;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UITextBox txtOldPwd;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UITextBox txtUserCode;
		private lib.ui.control.UILabel lblNewPwd;
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIButton btnCancel;
		private lib.ui.control.UILabel uiLabel3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UIViewChangePassword() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// init must follow InitializeComponent, because txtUserCode only exists once the
			// designer code has created it.
			init();
		}

		private void init() {
			txtUserCode.Text = lib.info.ClientInfo.CurrentLogonUser;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.txtRetypePwd = new lib.ui.control.UITextBox();
			this.txtNewPwd = new lib.ui.control.UITextBox();
			this.lblNewPwd = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtOldPwd = new lib.ui.control.UITextBox();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtUserCode = new lib.ui.control.UITextBox();
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.SuspendLayout();

			this.uiLabel4.bindingDataMember = "";
			this.uiLabel4.Location = new System.Drawing.Point(8, 104);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(120, 23);
			this.uiLabel4.TabIndex = 7;
			this.uiLabel4.Text = "=RetypePwd";

			this.txtRetypePwd.Location = new System.Drawing.Point(136, 104);
			this.txtRetypePwd.Name = "txtRetypePwd";
			this.txtRetypePwd.PasswordChar = '*';
			this.txtRetypePwd.Size = new System.Drawing.Size(96, 20);
			this.txtRetypePwd.TabIndex = 2;
			this.txtRetypePwd.Text = "";

			this.txtNewPwd.Location = new System.Drawing.Point(136, 80);
			this.txtNewPwd.Name = "txtNewPwd";
			this.txtNewPwd.PasswordChar = '*';
			this.txtNewPwd.Size = new System.Drawing.Size(96, 20);
			this.txtNewPwd.TabIndex = 1;
			this.txtNewPwd.Text = "";

			this.lblNewPwd.bindingDataMember = "";
			this.lblNewPwd.Location = new System.Drawing.Point(40, 80);
			this.lblNewPwd.Name = "lblNewPwd";
			this.lblNewPwd.Size = new System.Drawing.Size(88, 23);
			this.lblNewPwd.TabIndex = 5;
			this.lblNewPwd.Text = "=NewPwd";

			this.uiLabel1.bindingDataMember = "";
			this.uiLabel1.Location = new System.Drawing.Point(40, 32);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(88, 23);
			this.uiLabel1.TabIndex = 4;
			this.uiLabel1.Text = "=UserCode";

			this.txtOldPwd.Location = new System.Drawing.Point(136, 56);
			this.txtOldPwd.Name = "txtOldPwd";
			this.txtOldPwd.PasswordChar = '*';
			this.txtOldPwd.Size = new System.Drawing.Size(96, 20);
			this.txtOldPwd.TabIndex = 0;
			this.txtOldPwd.Text = "";

			this.uiLabel2.bindingDataMember = "";
			this.uiLabel2.Location = new System.Drawing.Point(40, 56);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(88, 23);
			this.uiLabel2.TabIndex = 10;
			this.uiLabel2.Text = "=OldPwd";

			this.txtUserCode.Location = new System.Drawing.Point(136, 32);
			this.txtUserCode.Name = "txtUserCode";
			this.txtUserCode.ReadOnly = true;
			this.txtUserCode.Size = new System.Drawing.Size(96, 20);
			this.txtUserCode.TabIndex = 11;
			this.txtUserCode.TabStop = false;
			this.txtUserCode.Text = "";

			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(48, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.tbSave_ActionPerformed);

			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(136, 136);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

			this.uiLabel3.Location = new System.Drawing.Point(8, 8);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(240, 16);
			this.uiLabel3.TabIndex = 14;
			this.uiLabel3.Text = "=UIViewChangePassword.ChangePassword";
			this.uiLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.uiLabel3,
				this.btnCancel,
				this.btnOK,
				this.txtUserCode,
				this.uiLabel2,
				this.txtOldPwd,
				this.uiLabel4,
				this.txtRetypePwd,
				this.txtNewPwd,
				this.lblNewPwd,
				this.uiLabel1});
			this.Name = "UIViewChangePassword";
			this.Size = new System.Drawing.Size(256, 168);
			this.ResumeLayout(false);

		}
		#endregion

		private void tbSave_ActionPerformed(object sender, System.EventArgs e) {
			try {
				lib.service.ISecurityService service = (lib.service.ISecurityService)lib.service.ObjectRepository.getServerService(lib.info.ServiceNames.SECURITY);

				// Both local checks run before any server call. The label text is passed as the
				// message argument, so the error names the empty field.
				if (lib.util.Library.isEmpty(txtNewPwd.Text))
					throw new lib.exception.AppException("Error.NullValue", new string[] { this.lblNewPwd.Text });
				if (txtNewPwd.Text != txtRetypePwd.Text)
					throw new lib.exception.AppException("Error.DifferentPwd");
  				  				
  				// Both calls use the "DEFAULT" policy and the logon user, not the text of the user
  				// box. An exception from the old-password check skips setPassword and goes to the
  				// catch.
  				service.checkUserPassword("DEFAULT", lib.info.ClientInfo.CurrentLogonUser, txtOldPwd.Text);
  				service.setPassword("DEFAULT", lib.info.ClientInfo.CurrentLogonUser, txtNewPwd.Text);
   				
  				lib.util.ClientLib.showMessage(this, lib.info.ClientInfo.msg("Msg.PasswordChanged", new string[0]));
  				
  				// The boxes are cleared only after a successful change; on an exception they keep
  				// what was typed.
  				txtNewPwd.Clear();
  				txtOldPwd.Clear();
  				txtRetypePwd.Clear();
  				
  				// The result is set on the hosting form before the exit task runs, so the caller
  				// can tell OK from Cancel.
  				this.FindForm().DialogResult = System.Windows.Forms.DialogResult.OK;
  				this.performTask(tbExit);
  				
			} catch (Exception ex) {
				lib.util.ClientLib.errHandle(this, ex);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.performTask(tbExit);
		}
	}
}
