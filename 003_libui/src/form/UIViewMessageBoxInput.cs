/*
 * A prompt view that shows a message in lblMsg and takes one answer, either text in the combo
 * txtInput or a number in txtDecimal. Both controls sit at the same spot and share the "INPUT"
 * tag. Setting inputText or inputDecimal calls Library.setControlsVisible for that tag with false
 * and then shows only the matching control. So whichever of the two was set last decides the input
 * mode, and the combo shows by default. OK and Cancel set the hosting form's DialogResult, and
 * Escape triggers Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;
using lib.client;
using lib.ui.control;
using lib.info;
using lib.common;

namespace lib.ui.form
{
	/// <summary>
	/// MessageBox 
	/// </summary>
	public class UIViewMessageBoxInput : UIView
	{
		private UIButton btnOK;
		private UIButton btnCancel;
		private UILabel lblMsg;
		private lib.ui.control.UICombo txtInput;
		private lib.ui.control.UINumericTextBox txtDecimal;
		private System.ComponentModel.Container components = null;

		public UIViewMessageBoxInput()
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
			Janus.Windows.GridEX.GridEXLayout txtInput_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.lblMsg = new lib.ui.control.UILabel();
			this.txtInput = new lib.ui.control.UICombo();
			this.txtDecimal = new lib.ui.control.UINumericTextBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(120, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(244, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblMsg
			// 
			this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMsg.Location = new System.Drawing.Point(16, 12);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(408, 140);
			this.lblMsg.TabIndex = 2;
			this.lblMsg.Text = "";
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtInput
			// 
			this.txtInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtInput.BackColor = System.Drawing.SystemColors.Window;
			this.txtInput.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			txtInput_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition ID=\"\" /></RootTable><WatermarkImag" +
				"e /><AllowEdit>False</AllowEdit><ExpandableGroups>False</ExpandableGroups><Group" +
				"ByBoxVisible>False</GroupByBoxVisible><HideSelection>Highlight</HideSelection></" +
				"GridEXLayoutData>";
			this.txtInput.DesignTimeLayout = txtInput_DesignTimeLayout;
			this.txtInput.DisplayMember = "";
			this.txtInput.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtInput.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
			this.txtInput.Location = new System.Drawing.Point(16, 164);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(408, 22);
			this.txtInput.TabIndex = 4;
			this.txtInput.Tag = "INPUT";
			this.txtInput.valueInList = false;
			this.txtInput.ValueMember = "";
			// 
			// txtDecimal
			// 
			this.txtDecimal.DecimalDigits = 0;
			this.txtDecimal.enableFastThousandInput = true;
			this.txtDecimal.Location = new System.Drawing.Point(16, 164);
			this.txtDecimal.Name = "txtDecimal";
			this.txtDecimal.TabIndex = 5;
			this.txtDecimal.Tag = "INPUT";
			this.txtDecimal.Text = "0";
			this.txtDecimal.Value = new decimal(new int[] {
															  0,
															  0,
															  0,
															  0});
			this.txtDecimal.Visible = false;
			this.txtDecimal.WordWrap = false;
			// 
			// UIViewMessageBoxInput
			// 
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtDecimal);
			this.Controls.Add(this.txtInput);
			this.Name = "UIViewMessageBoxInput";
			this.Size = new System.Drawing.Size(436, 244);
			this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.UIViewMessageBoxInput_FormKeyDown);
			this.ResumeLayout(false);

		}
		#endregion



		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// On a form shown modally, setting DialogResult closes it and returns this value.
			FindForm().DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			FindForm().DialogResult = DialogResult.OK;
		}

		private void UIViewMessageBoxInput_FormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyData includes modifiers, so only a bare Escape cancels and Shift+Escape does not.
			if (e.KeyData == Keys.Escape) {
				btnCancel.PerformClick();
			}
		}

		#region interfaces
		public decimal inputDecimal {
			// Reads the value through Library.toDecimal instead of returning Value directly.
			get {return Library.toDecimal(txtDecimal.Value);}
			set {
				this.txtDecimal.Value = value;
				// Hides every "INPUT" control first, so only the numeric box stays visible.
				Library.setControlsVisible(this, "INPUT", false);
				txtDecimal.Visible = true;
			}
		}

		public string inputText {
			get { return txtInput.Text;}
			set {
				this.txtInput.Text = value;
				Library.setControlsVisible(this, "INPUT", false);
				txtInput.Visible = true;
			}
		}
		
		/// <summary>
		/// Passed straight through to the combo's lookupKey.
		/// </summary>
		public string inputTextLookupKey {
			get{return txtInput.lookupKey;}
			set{txtInput.lookupKey = value;}
		}

		/// <summary>
		/// Write-only; it just sets the label text.
		/// </summary>
		public string messageText {
			set {
				this.lblMsg.Text = value;
			}
		}

		#endregion
		
	}
}
