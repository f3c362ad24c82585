/*
 * Offers one button that, once the user confirms with Yes, asks the current database engine to
 * back up. It then shows a completion message that names the button's own text. Choosing No does
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lib.info;
using lib.ui.control;
using lib.ui.form;
using lib.util;
using lib.client;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewSystemBackup.
	/// </summary>
	public class UIViewSystemBackup : UIFunctionFormView
	{
		private lib.ui.control.UIButton btnBackup;
		private System.ComponentModel.Container components = null;

		public UIViewSystemBackup()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnBackup = new lib.ui.control.UIButton();
			this.SuspendLayout();
			// 
			// btnBackup
			// 
			this.btnBackup.imageSize = new System.Drawing.Size(24, 24);
			this.btnBackup.Location = new System.Drawing.Point(148, 40);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(75, 28);
			this.btnBackup.TabIndex = 0;
			this.btnBackup.Text = "=Btn.Backup";
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			// 
			// UIViewSystemBackup
			// 
			this.Controls.Add(this.btnBackup);
			this.Name = "UIViewSystemBackup";
			this.Size = new System.Drawing.Size(376, 100);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnBackup_Click(object sender, System.EventArgs e) {
			if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskContinue"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
				// The wait cursor is set before the backup call, which runs on the UI thread until
				// it finishes.
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			    ClientInfo.CurrentDBEngine.backupDb();
				// The button's display text is passed as the message argument, so the completion
				// message names the action.
				ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", new string[] {this.btnBackup.Text}));
			}
		}
	}
}
