/*
 * Asks for a password and checks it on the server under a policy chosen by the caller, as a
 * confirmation step. If the constructor gets a user, the user box is filled and locked; otherwise
 * the person types the user code. OK calls checkUserPassword and, only if that returns, sets
 * DialogResult.OK on the hosting form. Failures go to the error handler and leave the result
 * unset. Neither button runs an exit task here; each only sets DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.appform {
	/// <summary>
	/// Summary description for UIViewCheckPassword.
	/// </summary>
	public class UIViewCheckPassword : lib.ui.form.UIFunctionFormView {
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UITextBox txtUserCode;
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIButton btnCancel;
		private lib.ui.control.UILabel uiLabel3;
		private lib.ui.control.UITextBox txtPwd;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Policy name passed unchanged to checkUserPassword; it is null until the constructor
		/// assigns it.
		/// </summary>
		private string passwordPolicy = null;

		public UIViewCheckPassword(string a_policy, string a_user) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			passwordPolicy = a_policy;
			// A null or empty user leaves the box editable, so the typed value is both what gets
			// checked and what getUser returns.
			if (!lib.util.Library.isEmpty(a_user)) {
				txtUserCode.Text = a_user;
				this.txtUserCode.ReadOnly = true;
				this.txtUserCode.TabStop = false;
			}
			init();
		}

		private void init() {
		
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
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtPwd = new lib.ui.control.UITextBox();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtUserCode = new lib.ui.control.UITextBox();
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.SuspendLayout();

			this.uiLabel1.bindingDataMember = "";
			this.uiLabel1.Location = new System.Drawing.Point(40, 32);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(88, 23);
			this.uiLabel1.TabIndex = 4;
			this.uiLabel1.Text = "=UserCode";

			this.txtPwd.Location = new System.Drawing.Point(136, 56);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.PasswordChar = '*';
			this.txtPwd.Size = new System.Drawing.Size(96, 20);
			this.txtPwd.TabIndex = 0;
			this.txtPwd.Text = "";

			this.uiLabel2.bindingDataMember = "";
			this.uiLabel2.Location = new System.Drawing.Point(40, 56);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(88, 23);
			this.uiLabel2.TabIndex = 10;
			this.uiLabel2.Text = "=Password";

			this.txtUserCode.Location = new System.Drawing.Point(136, 32);
			this.txtUserCode.Name = "txtUserCode";
			this.txtUserCode.Size = new System.Drawing.Size(96, 20);
			this.txtUserCode.TabIndex = 11;
			this.txtUserCode.Text = "";

			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(48, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.tbSave_ActionPerformed);

			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(136, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

			this.uiLabel3.Location = new System.Drawing.Point(8, 8);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(240, 16);
			this.uiLabel3.TabIndex = 14;
			this.uiLabel3.Text = "=UIViewCheckPassword.RetypePassword";
			this.uiLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.uiLabel3,
				this.btnCancel,
				this.btnOK,
				this.txtUserCode,
				this.uiLabel2,
				this.txtPwd,
				this.uiLabel1});
			this.Name = "UIViewCheckPassword";
			this.Size = new System.Drawing.Size(256, 124);
			this.ResumeLayout(false);

		}
		#endregion

		private void tbSave_ActionPerformed(object sender, System.EventArgs e) {
			try {
				lib.service.ISecurityService service = (lib.service.ISecurityService)lib.service.ObjectRepository.getServerService(lib.info.ServiceNames.SECURITY);
  				
  				// Both the user and the password come from the boxes, so a locked box pins the
  				// check to the user given by the caller.
  				service.checkUserPassword(passwordPolicy, txtUserCode.Text, txtPwd.Text);
   				
  				this.FindForm().DialogResult = System.Windows.Forms.DialogResult.OK;
			} catch (Exception ex) {
				lib.util.ClientLib.errHandle(this, ex);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}
		
		/// <summary>
		/// Returns the box text as it is now; after a successful OK, that is the user who passed
		/// the check.
		/// </summary>
		public string getUser() {
			return txtUserCode.Text;
		}
	}
}
