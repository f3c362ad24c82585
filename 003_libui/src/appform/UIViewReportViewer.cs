using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.ui.control;
using lib.exception;
using lib.ui.form;
using lib.info;
using lib.util;
using lib.data;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewReportViewer.
	/// </summary>
	public class UIViewReportViewer : UIFunctionFormView
	{
		#region class members
		///  the text box of file name
		private UITextBox txtFile;
		///  the text view of file name
		private lib.ui.control.UILabel uiLabel1;
		
		///  the button of exit
		private lib.ui.control.UIButton btnExit;

		///  the button of report
		private lib.ui.control.UIButton btnReport;

		///  the button of browse
		private lib.ui.control.UIButton btnBrowse;

		///  the file dialog
		private OpenFileDialog openFileDialog;
		
		///  Required by the Visual Studio Designer and must not be removed
		private System.ComponentModel.Container components = null;
		#endregion

		#region constructor
		///  Constructor
		public UIViewReportViewer()
		{
			InitializeComponent();
		}
		#endregion

		#region Dispose procedures
		/// 
		///  Clean up any resources being used.
		///  
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtFile = new lib.ui.control.UITextBox();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.btnExit = new lib.ui.control.UIButton();
			this.btnReport = new lib.ui.control.UIButton();
			this.btnBrowse = new lib.ui.control.UIButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// txtFile
			// 
			this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFile.Location = new System.Drawing.Point(128, 8);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(320, 20);
			this.txtFile.TabIndex = 0;
			this.txtFile.Text = "";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(120, 23);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=ReportFileName";
			// 
			// btnExit
			// 
			this.btnExit.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnExit.Location = new System.Drawing.Point(456, 32);
			this.btnExit.Name = "btnExit";
			this.btnExit.TabIndex = 4;
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnReport
			// 
			this.btnReport.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnReport.Location = new System.Drawing.Point(376, 32);
			this.btnReport.Name = "btnReport";
			this.btnReport.TabIndex = 3;
			this.btnReport.Text = "=Btn.Report";
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnBrowse.Location = new System.Drawing.Point(456, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 5;
			this.btnBrowse.Text = "=Btn.Browse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "rpt";
			this.openFileDialog.Filter = "*.rpt|*.rpt";
			// 
			// UIViewReportViewer
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.btnBrowse,
				this.btnExit,
				this.btnReport,
				this.uiLabel1,
				this.txtFile});
			this.Name = "UIViewReportViewer";
			this.Size = new System.Drawing.Size(536, 64);
			this.ResumeLayout(false);

		}
		#endregion

		#region button event handlers
		/// <summary>
		/// exit button click event handler 
		/// </summary>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Disposing the host form closes the whole window, not just this panel.
			this.FindForm().Dispose();
		}
	
		/// <summary>
		/// debug out
		/// </summary>
		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
	
		/// <summary>
		/// browse button event handler
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			this.debugOut("init directory = " + AppInfo.DirectorySavedReport);
			// The dialog starts in the saved-report directory each time it opens, whatever folder
			// was used last.
			openFileDialog.InitialDirectory = AppInfo.DirectorySavedReport;
			if(openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) 
			{
				this.txtFile.Text = openFileDialog.FileName;
			}
		}

		/// <summary>
		/// report button event handler
		/// </summary>
		private void btnReport_Click(object sender, System.EventArgs e)
		{
			// The path is passed as typed; an empty or missing file is refused before the
			// preview form is shown.
			if (!System.IO.File.Exists(this.txtFile.Text))
				throw new AppException("Error.NoFile");
			UIViewReportPreview.showReport(this.txtFile.Text);
		}
		#endregion
	}
}
