/*
 * Collects a fax number, a subject and a list of attachment paths, one per line, and sends the
 * fax. It sends either through the client-side fax library, using the configured "fax_server"
 * setting, or through the server fax service, depending on the selected radio button. The toolbar
 * action and the Fax button both run the same send routine. On success it sets the hosting form's
 * DialogResult to OK, while Cancel sets Cancel and disposes that form. Callers can prefill the
 * number and attachments with setToFax and setAttachment before the view is shown.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using lib.ui.control;
using lib.ui.form;
using lib.info;
using lib.service;
using lib.util;
using lib.exception;

namespace lib.ui.appform
{
	public class UIViewFax : lib.ui.form.UIFunctionFormView
	{
		protected lib.ui.control.UITabControl	uiTabControl1;
		protected System.Windows.Forms.TabPage	tabPage1;
		protected lib.ui.control.UITextBox		txtSubject;
		protected lib.ui.control.UITextBox		txtTo;
		protected lib.ui.control.UILabel	uiLabel3;
		protected lib.ui.control.UILabel	uiLabel1;
		private System.Windows.Forms.OpenFileDialog	openFileDialog;
		private System.ComponentModel.IContainer	components;
		private lib.ui.form.UITaskAction tbFax;
		protected lib.ui.control.UILabel uiLabel2;
		private System.Windows.Forms.TabPage tabPage2;
		protected lib.ui.control.UIButton btnAddAttachment;
		protected lib.ui.control.UITextBox	txtAttachment;
		protected lib.ui.control.UIButton btnCancel;
		private lib.ui.control.UIRadioGroupBox rgSend;
		private lib.ui.control.UIRadioButton rbSendServer;
		private lib.ui.control.UIRadioButton rbSendLocal;
		protected lib.ui.control.UIButton btnFax;

		public UIViewFax()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tbFax = new lib.ui.form.UITaskAction(this.components);
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtSubject = new lib.ui.control.UITextBox();
			this.txtTo = new lib.ui.control.UITextBox();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.rgSend = new lib.ui.control.UIRadioGroupBox();
			this.rbSendServer = new lib.ui.control.UIRadioButton();
			this.rbSendLocal = new lib.ui.control.UIRadioButton();
			this.btnAddAttachment = new lib.ui.control.UIButton();
			this.txtAttachment = new lib.ui.control.UITextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnFax = new lib.ui.control.UIButton();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.rgSend.SuspendLayout();
			this.SuspendLayout();
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																					   this.tbFax});
			// 
			// tbFax
			// 
			this.tbFax.imageName = "fax.ico";
			this.tbFax.text = "";
			this.tbFax.toolTipText = "Fax";
			this.tbFax.ActionPerformed += new System.EventHandler(this.tbFax_ActionPerformed);
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
			this.uiTabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.tabPage1,
																						this.tabPage2});
			this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(456, 304);
			this.uiTabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.uiLabel2,
																				   this.txtSubject,
																				   this.txtTo,
																				   this.uiLabel3,
																				   this.uiLabel1});
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(448, 278);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=Fax";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(80, 32);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(360, 23);
			this.uiLabel2.TabIndex = 32;
			this.uiLabel2.Text = "(Fax1=Name1;Fax2=Name2;...)";
			this.uiLabel2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// txtSubject
			// 
			this.txtSubject.AcceptsReturn = true;
			this.txtSubject.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top;
			this.txtSubject.Location = new System.Drawing.Point(8, 64);
			this.txtSubject.Multiline = true;
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtSubject.Size = new System.Drawing.Size(432, 200);
			this.txtSubject.TabIndex = 4;
			this.txtSubject.Text = "";
			// 
			// txtTo
			// 
			this.txtTo.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top;
			this.txtTo.Location = new System.Drawing.Point(80, 8);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(360, 20);
			this.txtTo.TabIndex = 0;
			this.txtTo.Text = "";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(8, 48);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(432, 23);
			this.uiLabel3.TabIndex = 23;
			this.uiLabel3.Text = "=Subject";
			this.uiLabel3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(24, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(56, 23);
			this.uiLabel1.TabIndex = 19;
			this.uiLabel1.Text = "=FaxNo";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.rgSend,
																				   this.txtAttachment});
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(448, 278);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "=Attachment";
			// 
			// rgSend
			// 
			this.rgSend.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.rbSendServer,
																				 this.rbSendLocal,
																				 this.btnAddAttachment});
			this.rgSend.Location = new System.Drawing.Point(8, 8);
			this.rgSend.Name = "rgSend";
			this.rgSend.Size = new System.Drawing.Size(312, 48);
			this.rgSend.TabIndex = 35;
			this.rgSend.TabStop = false;
			this.rgSend.Text = "=AttachmentFrom";
			// 
			// rbSendServer
			// 
			this.rbSendServer.Location = new System.Drawing.Point(120, 16);
			this.rbSendServer.Name = "rbSendServer";
			this.rbSendServer.TabIndex = 1;
			this.rbSendServer.Text = "=Server";
			// 
			// rbSendLocal
			// 
			this.rbSendLocal.Checked = true;
			this.rbSendLocal.Location = new System.Drawing.Point(16, 16);
			this.rbSendLocal.Name = "rbSendLocal";
			this.rbSendLocal.TabIndex = 0;
			this.rbSendLocal.TabStop = true;
			this.rbSendLocal.Text = "=LocalMachine";
			// 
			// btnAddAttachment
			// 
			this.btnAddAttachment.Location = new System.Drawing.Point(224, 16);
			this.btnAddAttachment.Name = "btnAddAttachment";
			this.btnAddAttachment.TabIndex = 3;
			this.btnAddAttachment.Text = "=Btn.AddFile";
			this.btnAddAttachment.Click += new System.EventHandler(this.btnAddAttachment_Click);
			// 
			// txtAttachment
			// 
			this.txtAttachment.AcceptsReturn = true;
			this.txtAttachment.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top;
			this.txtAttachment.Location = new System.Drawing.Point(4, 64);
			this.txtAttachment.Multiline = true;
			this.txtAttachment.Name = "txtAttachment";
			this.txtAttachment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtAttachment.Size = new System.Drawing.Size(440, 200);
			this.txtAttachment.TabIndex = 2;
			this.txtAttachment.Text = "";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(384, 320);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnFax
			// 
			this.btnFax.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnFax.Location = new System.Drawing.Point(304, 320);
			this.btnFax.Name = "btnFax";
			this.btnFax.TabIndex = 3;
			this.btnFax.Text = "=Btn.Fax";
			this.btnFax.Click += new System.EventHandler(this.btnFax_Click);
			// 
			// UIViewFax
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnFax,
																		  this.uiTabControl1});
			this.Name = "UIViewFax";
			this.Size = new System.Drawing.Size(472, 352);
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.rgSend.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void debugOut( object a_msg, params object[] a_param ) {
			Library.debugOut( this, a_msg, a_param );
		}

		private void tbFax_ActionPerformed(object sender, System.EventArgs e)
		{
			// No fax number; no fax to send.
			if(Library.isEmpty(txtTo.Text)) {
				// The check runs before any Fax object is built, so an empty number stops the send
				// with nothing transmitted and the form left open.
				throw new AppException("Error.NoFaxNumber");
			}

			Fax fax = new Fax();
			fax.to		 = txtTo.Text;
			fax.subject  = txtSubject.Text;

			// Separate the attachements by newline
			string [] arrayAttachment = txtAttachment.Lines;
			foreach(string attachment in arrayAttachment) {
				// Blank lines are skipped, which drops the trailing empty line left by the newline
				// that btnAddAttachment_Click appends after each path.
				if(Library.isEmpty(attachment)) {
					continue;
				}
				fax.attachments.Add(attachment);
			}

			//params : attachments (list of attachment file name), to(to fax address), subject(fax subject)
			try {
				// Client PC fax
				if(rbSendLocal.Checked) {
					// rbSendLocal is checked by default, so the local path is used unless the user
					// picks Server.
					FaxLib.send(ClientInfo.systemSetting()["fax_server"].ToString(), fax);
				}
					// Server Fax
				else if(rbSendServer.Checked) {
					IFaxService service  = (IFaxService)ObjectRepository.getServerService(ServiceNames.FAX);
					service.send(fax);
				}
				ClientLib.showMessage(this, ClientInfo.msg("Msg.FaxCompleted"));
			} catch ( FileNotFoundException ) {
				// Only a missing file is turned into an AppException; any other exception
				// propagates unchanged, and DialogResult is not set in either case.
				throw new AppException("Error.NoFile");
			}
			// This is reached only after the send and the success message, so OK means the fax was
			// handed off.
			base.FindForm().DialogResult = DialogResult.OK;
		}

		public void setToFax( string a_fax ) {
			txtTo.Text = a_fax;
		}

		/// <summary>
		/// The text is used as given and split by lines when sending, so each attachment path must
		/// be on its own line.
		/// </summary>
		public void setAttachment( string a_data ) {
			txtAttachment.Text = a_data;
		}

		private void btnAddAttachment_Click(object sender, System.EventArgs e) {
			if(openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
				string [] names = openFileDialog.FileNames;
				foreach(string name in names) {
					// Every selected file goes on its own line so that txtAttachment.Lines splits
					// them back into separate attachments.
					txtAttachment.AppendText(name + "\n");
				}
			}
		}

		private void btnFax_Click(object sender, System.EventArgs e)
		{
			// Both buttons share one handler so validation and send behaviour cannot drift apart.
			this.tbFax_ActionPerformed(sender, e);
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
			base.FindForm().DialogResult = DialogResult.Cancel;
			// Disposes the host form as well as setting DialogResult, so the form is not reusable
			// after Cancel.
			base.FindForm().Dispose();
		}
	}
}
