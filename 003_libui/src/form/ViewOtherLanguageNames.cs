/*
 * Edits one name in three languages: English in txtEng, Traditional Chinese in txtBig5 and
 * Simplified Chinese in txtGb. loadNames parses an XML string through Names and fills the boxes.
 * saveNamesToXml builds a new Names from the box texts and returns its XML, so the two methods
 * round-trip. OK and Cancel set the hosting form's DialogResult, and Escape triggers Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;
using lib.client;
using lib.ui.control;		

namespace lib.ui.form
{
	/// <summary>
	/// Summary description for ViewOtherLanguageNames.
	/// </summary>
	public class ViewOtherLanguageNames : UIView
	{
		private UILabel uiLabel1;
		/// <summary>
		/// uiLabel2 labels the Simplified row at y 64 beside txtGb, and uiLabel3 the Traditional
		/// row at y 36 beside txtBig5, so their numbering doesn't match screen order.
		/// </summary>
		private UILabel uiLabel2;
		private UILabel uiLabel3;
        private UITextBox txtEng;
		private UIButton txtOK;
		private UIButton btnCancel;
		private UITextBox txtBig5;
		private UITextBox txtGb;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ViewOtherLanguageNames()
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
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.txtEng = new lib.ui.control.UITextBox();
			this.txtBig5 = new lib.ui.control.UITextBox();
			this.txtGb = new lib.ui.control.UITextBox();
			this.txtOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.SuspendLayout();
			// 
			// uiLabel1
			//
			this.uiLabel1.Location = new System.Drawing.Point(4, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.TabIndex = 0;
			this.uiLabel1.Text = "English";
			//
			// uiLabel2
			//
			this.uiLabel2.Location = new System.Drawing.Point(4, 64);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.TabIndex = 1;
			this.uiLabel2.Text = "简体中文";
			//
			// uiLabel3
			//
			this.uiLabel3.Location = new System.Drawing.Point(4, 36);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.TabIndex = 2;
			this.uiLabel3.Text = "繁體中文";
			// 
			// txtEng
			// 
			this.txtEng.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEng.Location = new System.Drawing.Point(108, 8);
			this.txtEng.Name = "txtEng";
			this.txtEng.Size = new System.Drawing.Size(388, 20);
			this.txtEng.TabIndex = 3;
			this.txtEng.Text = "";
			// 
			// txtBig5
			// 
			this.txtBig5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtBig5.Location = new System.Drawing.Point(108, 36);
			this.txtBig5.Name = "txtBig5";
			this.txtBig5.Size = new System.Drawing.Size(388, 20);
			this.txtBig5.TabIndex = 4;
			this.txtBig5.Text = "";
			// 
			// txtGb
			// 
			this.txtGb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtGb.Location = new System.Drawing.Point(108, 64);
			this.txtGb.Name = "txtGb";
			this.txtGb.Size = new System.Drawing.Size(388, 20);
			this.txtGb.TabIndex = 5;
			this.txtGb.Text = "";
			// 
			// txtOK
			//
			this.txtOK.imageSize = new System.Drawing.Size(24, 24);
			this.txtOK.Location = new System.Drawing.Point(180, 96);
			this.txtOK.Name = "txtOK";
			this.txtOK.Size = new System.Drawing.Size(75, 28);
			this.txtOK.TabIndex = 6;
			this.txtOK.Text = "=Btn.OK";
			this.txtOK.Click += new System.EventHandler(this.txtOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(264, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ViewOtherLanguageNames
			//
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtOK);
			this.Controls.Add(this.txtGb);
			this.Controls.Add(this.txtBig5);
			this.Controls.Add(this.txtEng);
			this.Controls.Add(this.uiLabel3);
			this.Controls.Add(this.uiLabel2);
			this.Controls.Add(this.uiLabel1);
			this.Name = "ViewOtherLanguageNames";
			this.Size = new System.Drawing.Size(512, 132);
			this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewOtherLanguageNames_FormKeyDown);
			this.ResumeLayout(false);

		}
		#endregion


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.Cancel;
		}

		private void txtOK_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.OK;
		}


		private void ViewOtherLanguageNames_FormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyCode ignores modifiers, so Shift+Escape also cancels here.
			if (e.KeyCode == Keys.Escape) {
				btnCancel.PerformClick();
			}
		}


		public void loadNames(string a_xml)
		{
			Names n = new Names(a_xml);
			txtBig5.Text = n.big5;
			txtEng.Text = n.eng;
			txtGb.Text = n.gb;
		}


		public string saveNamesToXml()
		{
			// Starts from a fresh Names rather than the one loadNames parsed.
			Names n = new Names();
			n.big5 = txtBig5.Text;
			n.eng = txtEng.Text;
			n.gb = txtGb.Text;
			return n.toXml();
		}
	}




}
