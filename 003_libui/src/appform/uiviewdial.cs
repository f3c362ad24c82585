/*
 * A small dialog for dialling a phone number. The caller can prefill the number with setDialTo.
 * The Dial button runs tbDial, a task action registered in the view's custom task list. The
 * controls and the action are protected, so subclasses can reach them. Cancel sets
 * DialogResult.Cancel and then disposes the hosting form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.appform {
	/// <summary>
	/// Summary description for UIViewDial.
	/// </summary>
	public class UIViewDial : lib.ui.form.UIFunctionFormView {
		protected lib.ui.control.UILabel uiLabel1;
		protected lib.ui.control.UITextBox txtDial;
		/// <summary>
		/// No toolbar is created for this view, so in the code shown this action is reached only
		/// through btnDial.
		/// </summary>
		protected lib.ui.form.UITaskAction tbDial;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected lib.ui.control.UIButton btnCancel;
		protected lib.ui.control.UIButton btnDial;

		public UIViewDial() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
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
			this.txtDial = new lib.ui.control.UITextBox();
			this.tbDial = new lib.ui.form.UITaskAction(this.components);
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnDial = new lib.ui.control.UIButton();
			this.SuspendLayout();
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
			this.tbDial});
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(40, 23);
			this.uiLabel1.TabIndex = 0;
			this.uiLabel1.Text = "=DialTo";
			// 
			// txtDial
			// 
			this.txtDial.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDial.Location = new System.Drawing.Point(56, 8);
			this.txtDial.Name = "txtDial";
			this.txtDial.Size = new System.Drawing.Size(120, 22);
			this.txtDial.TabIndex = 1;
			this.txtDial.Text = "";
			// 
			// tbDial
			// 
			this.tbDial.imageName = "dial.ico";
			this.tbDial.text = "";
			this.tbDial.toolTipText = "Dial";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(104, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnDial
			// 
			this.btnDial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDial.Location = new System.Drawing.Point(24, 40);
			this.btnDial.Name = "btnDial";
			this.btnDial.TabIndex = 3;
			this.btnDial.Text = "=Btn.Dial";
			this.btnDial.Click += new System.EventHandler(this.btnDial_Click);
			// 
			// UIViewDial
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnCancel,
			this.btnDial,
			this.txtDial,
			this.uiLabel1});
			this.Name = "UIViewDial";
			this.Size = new System.Drawing.Size(192, 72);
			this.ResumeLayout(false);

		}
		#endregion
		
		public void setDialTo(string a_phone) {
			txtDial.Text = a_phone;
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// The form is disposed right after its result is set, so the result is the only
			// outcome the caller gets from Cancel.
			this.FindForm().Dispose();
		}

		private void btnDial_Click(object sender, System.EventArgs e) {
			// This button only triggers the task; the dialling itself happens wherever tbDial is
			// handled.
			this.performTask(tbDial);
		}
	}
}
