/*
 * Hosts the form for editing one data row, with OK and Cancel buttons that close the enclosing
 * form by setting its DialogResult. OK raises BeforeOK, then asks the owning UIDetailInputView to
 * reject a duplicate key, and only then sets OK. An exception from either step therefore leaves
 * the dialog open. Cancel raises BeforeCancel first. protectKeyFields lets the owner ask
 * subscribers to lock key inputs before the dialog is shown for an existing row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.data;
using lib.exception;
using lib.util;
using lib.events;
using lib.svc;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIDetailDataRowInputView.
	/// </summary>
	public class UIDetailDataRowInputView : lib.ui.appform.UIDataRowView
	{
		protected lib.ui.control.UIButton btnCancel;
		protected lib.ui.control.UIButton btnOK;
		/// <summary>
		/// Set by UIDetailInputView only when adding a row; it stays null when editing, so OK skips
		/// the duplicate-key check.
		/// </summary>
		public UIDetailInputView detailInputView = null;

		public event EventHandler ProtectKeyFields;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIDetailDataRowInputView()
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
				if(components != null)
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
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnOK = new lib.ui.control.UIButton();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.CausesValidation = false;
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(324, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 75;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(220, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 28);
			this.btnOK.TabIndex = 74;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// UIDetailDataRowInputView
			// 
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "UIDetailDataRowInputView";
			this.Size = new System.Drawing.Size(412, 236);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			this.ResumeLayout(false);
			
		}

		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (this.BeforeOK!=null) this.BeforeOK(this,e);
			// Throws AppException on an empty or duplicate key, which stops the DialogResult
			// assignment below.
			if (this.detailInputView!=null) detailInputView.checkDuplicateKeyFields(this.dataRow);
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if (this.BeforeCancel!=null) this.BeforeCancel(this,e);
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		public void protectKeyFields()
		{
			// Called by the owner before the dialog is shown, so handlers can lock key columns
			// while an existing row is edited.
			if (this.ProtectKeyFields!=null) this.ProtectKeyFields(this,EventArgs.Empty);
		}		
		public event EventHandler BeforeOK;
		public event EventHandler BeforeCancel;
	}
}
