/*
 * Edits a site and station id pair. The stationInfo property copies values between the two
 * upper-cased text boxes and a StationInfo object. OK checks that both values are non-empty,
 * writes them to License.xml in the system setup directory, and then closes the host form with OK.
 * Cancel only sets DialogResult to Cancel and writes nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.ui.control;
using lib.info;
using lib.util;
using lib.exception;

namespace lib.ui.appform
{
	public class UIViewLicenseInfo : lib.ui.control.UIView
	{
		protected lib.ui.control.UILabel uiLabel5;
		protected lib.ui.control.UILabel uiLabel1;
		protected lib.ui.control.UIButton btnCancel;
		protected lib.ui.control.UIButton btnOK;
		private lib.ui.control.UITextBox txtSite;
		private lib.ui.control.UITextBox txtStation;

		private System.ComponentModel.Container components = null;

		public UIViewLicenseInfo()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiLabel5 = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtSite = new lib.ui.control.UITextBox();
			this.txtStation = new lib.ui.control.UITextBox();
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnOK = new lib.ui.control.UIButton();
			this.SuspendLayout();
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(8, 32);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(72, 23);
			this.uiLabel5.TabIndex = 11;
			this.uiLabel5.Text = "=StationId";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 4);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(72, 23);
			this.uiLabel1.TabIndex = 10;
			this.uiLabel1.Text = "=Site";
			// 
			// txtSite
			// 
			this.txtSite.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtSite.Location = new System.Drawing.Point(84, 4);
			this.txtSite.Name = "txtSite";
			this.txtSite.Size = new System.Drawing.Size(140, 22);
			this.txtSite.TabIndex = 12;
			this.txtSite.Text = "";
			// 
			// txtStation
			// 
			this.txtStation.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtStation.Location = new System.Drawing.Point(84, 32);
			this.txtStation.Name = "txtStation";
			this.txtStation.Size = new System.Drawing.Size(140, 22);
			this.txtStation.TabIndex = 13;
			this.txtStation.Text = "";
			// 
			// btnCancel
			// 
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(121, 59);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(41, 59);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// UIViewLicenseInfo
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOK,
																		  this.txtStation,
																		  this.txtSite,
																		  this.uiLabel5,
																		  this.uiLabel1});
			this.Name = "UIViewLicenseInfo";
			this.Size = new System.Drawing.Size(236, 92);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The getter builds a new StationInfo from the boxes on every call, so changes to the
		/// returned object do not reach the view. The setter ignores null and leaves the boxes
		/// unchanged.
		/// </summary>
		public lib.info.StationInfo stationInfo
		{
			get
			{
				StationInfo l_info = new StationInfo();				
				{
					l_info.site = txtSite.Text;
					l_info.stationId = txtStation.Text;
				}
				return l_info;
			}
			set
			{
				if (value != null)
				{
					txtSite.Text = value.site;
					txtStation.Text = value.stationId;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			StationInfo l_info = new StationInfo();
			{
				l_info.site = txtSite.Text;
				l_info.stationId = txtStation.Text;
				// Site is checked before station, so when both are blank only the site error is
				// raised. Either exception stops the method before the file is written and before
				// the form's result is set.
				if (Library.isEmpty(l_info.site))
					throw new AppException("Error.InvalidValue", ClientInfo.msg("Site") );
				if (Library.isEmpty(l_info.stationId))
					throw new AppException("Error.InvalidValue", ClientInfo.msg("StationId") );
			}
			// DialogResult is set only after the write, so a write that throws leaves the form
			// open.
			Library.writeXmlFile(AppInfo.DirectorySystemSetup + "/License.xml",l_info);
			FindForm().DialogResult = DialogResult.OK;
		}
	}
}
