/*
 * Shows one password policy record for editing: the inherited dataset control, keyed "PWD_POLICY",
 * loads the "password_policy" table when the view initializes, and each input is bound to one of
 * its columns. The new and delete buttons are hidden. After a save, the security service is asked
 * to drop its cached policy for the saved row's code.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.common;
using lib.info;
using lib.service;

namespace lib.ui.appform 
{
	public class UIViewPasswordPolicy : UIControlFormView 
	{
		private System.Data.DataTable tablePolicy;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UILabel uiLabel3;
		private lib.ui.control.UILabel uiLabel4;
		private lib.ui.control.UILabel uiLabel7;
		private lib.ui.control.UINumericTextBox uiNumericTextBox1;
		private lib.ui.control.UINumericTextBox uiNumericTextBox2;
		private lib.ui.control.UINumericTextBox uiNumericTextBox3;
		private lib.ui.control.UINumericTextBox uiNumericTextBox4;
		private lib.ui.control.UINumericTextBox uiNumericTextBox5;
		private lib.ui.control.UINumericTextBox uiNumericTextBox6;
		private lib.ui.control.UITextBox uiTextBox1;
		private lib.ui.control.UICheckBox cbChangePwd;
		private lib.ui.control.UINumericTextBox uiNumericTextBox7;
		private lib.ui.control.UILabel uiLabel8;
		private lib.ui.control.UICheckBox cbChangePwdOnAlert;
		private lib.ui.control.UINumericTextBox uiNumericTextBox8;
		private lib.ui.control.UILabel uiLabel9;
		private lib.ui.control.UILabel uiLabel5;
		private lib.ui.control.UILabel uiLabel10;
		private System.ComponentModel.IContainer components = null;
		
		public UIViewPasswordPolicy()
		{
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds tablePolicy to the inherited dataSet, then binds each numeric box, the read-only
		/// name box and both check boxes to one of its columns.
		/// </summary>
		private void InitializeComponent() {
			this.tablePolicy = new System.Data.DataTable();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.uiLabel7 = new lib.ui.control.UILabel();
			this.uiNumericTextBox1 = new lib.ui.control.UINumericTextBox();
			this.uiNumericTextBox2 = new lib.ui.control.UINumericTextBox();
			this.uiNumericTextBox3 = new lib.ui.control.UINumericTextBox();
			this.uiNumericTextBox4 = new lib.ui.control.UINumericTextBox();
			this.uiNumericTextBox5 = new lib.ui.control.UINumericTextBox();
			this.uiNumericTextBox6 = new lib.ui.control.UINumericTextBox();
			this.uiTextBox1 = new lib.ui.control.UITextBox();
			this.cbChangePwd = new lib.ui.control.UICheckBox();
			this.uiNumericTextBox7 = new lib.ui.control.UINumericTextBox();
			this.uiLabel8 = new lib.ui.control.UILabel();
			this.cbChangePwdOnAlert = new lib.ui.control.UICheckBox();
			this.uiNumericTextBox8 = new lib.ui.control.UINumericTextBox();
			this.uiLabel9 = new lib.ui.control.UILabel();
			this.uiLabel5 = new lib.ui.control.UILabel();
			this.uiLabel10 = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePolicy)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tablePolicy});
			// 
			// datasetControl
			// 
			this.datasetControl.clearAfterSave = false;
			this.datasetControl.controlKey = "PWD_POLICY";
			this.datasetControl.openWhenInit = true;
			this.datasetControl.DataSetSaveAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			// 
			// tbNew
			// 
			this.tbNew.visible = false;
			// 
			// tbDelete
			// 
			this.tbDelete.visible = false;
			// 
			// tablePolicy
			// 
			this.tablePolicy.TableName = "password_policy";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 20);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(152, 16);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=PasswordPolicy";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(8, 44);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(152, 16);
			this.uiLabel2.TabIndex = 2;
			this.uiLabel2.Text = "=MinLength";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(232, 44);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(168, 16);
			this.uiLabel3.TabIndex = 3;
			this.uiLabel3.Text = "=MaxLength";
			// 
			// uiLabel4
			// 
			this.uiLabel4.Location = new System.Drawing.Point(232, 68);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(168, 16);
			this.uiLabel4.TabIndex = 4;
			this.uiLabel4.Text = "=MinDigitLength";
			// 
			// uiLabel7
			// 
			this.uiLabel7.Location = new System.Drawing.Point(8, 68);
			this.uiLabel7.Name = "uiLabel7";
			this.uiLabel7.Size = new System.Drawing.Size(152, 16);
			this.uiLabel7.TabIndex = 7;
			this.uiLabel7.Text = "=MaxFailureCount";
			// 
			// uiNumericTextBox1
			// 
			this.uiNumericTextBox1.bindingDataMember = "min_pwd_length";
			this.uiNumericTextBox1.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox1.DecimalDigits = 0;
			this.uiNumericTextBox1.Location = new System.Drawing.Point(160, 40);
			this.uiNumericTextBox1.Name = "uiNumericTextBox1";
			this.uiNumericTextBox1.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox1.TabIndex = 8;
			this.uiNumericTextBox1.Text = "0";
			this.uiNumericTextBox1.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox1.WordWrap = false;
			// 
			// uiNumericTextBox2
			// 
			this.uiNumericTextBox2.bindingDataMember = "max_pwd_length";
			this.uiNumericTextBox2.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox2.DecimalDigits = 0;
			this.uiNumericTextBox2.Location = new System.Drawing.Point(400, 40);
			this.uiNumericTextBox2.Name = "uiNumericTextBox2";
			this.uiNumericTextBox2.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox2.TabIndex = 9;
			this.uiNumericTextBox2.Text = "0";
			this.uiNumericTextBox2.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox2.WordWrap = false;
			// 
			// uiNumericTextBox3
			// 
			this.uiNumericTextBox3.bindingDataMember = "min_digit_length";
			this.uiNumericTextBox3.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox3.DecimalDigits = 0;
			this.uiNumericTextBox3.Location = new System.Drawing.Point(400, 64);
			this.uiNumericTextBox3.Name = "uiNumericTextBox3";
			this.uiNumericTextBox3.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox3.TabIndex = 10;
			this.uiNumericTextBox3.Text = "0";
			this.uiNumericTextBox3.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox3.WordWrap = false;
			// 
			// uiNumericTextBox4
			// 
			this.uiNumericTextBox4.bindingDataMember = "pwd_alert_day";
			this.uiNumericTextBox4.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox4.DecimalDigits = 0;
			this.uiNumericTextBox4.Location = new System.Drawing.Point(160, 112);
			this.uiNumericTextBox4.Name = "uiNumericTextBox4";
			this.uiNumericTextBox4.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox4.TabIndex = 11;
			this.uiNumericTextBox4.Text = "0";
			this.uiNumericTextBox4.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox4.WordWrap = false;
			// 
			// uiNumericTextBox5
			// 
			this.uiNumericTextBox5.bindingDataMember = "pwd_expiry_day";
			this.uiNumericTextBox5.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox5.DecimalDigits = 0;
			this.uiNumericTextBox5.Location = new System.Drawing.Point(400, 112);
			this.uiNumericTextBox5.Name = "uiNumericTextBox5";
			this.uiNumericTextBox5.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox5.TabIndex = 12;
			this.uiNumericTextBox5.Text = "0";
			this.uiNumericTextBox5.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox5.WordWrap = false;
			// 
			// uiNumericTextBox6
			// 
			this.uiNumericTextBox6.bindingDataMember = "max_failure_count";
			this.uiNumericTextBox6.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox6.DecimalDigits = 0;
			this.uiNumericTextBox6.Location = new System.Drawing.Point(160, 64);
			this.uiNumericTextBox6.Name = "uiNumericTextBox6";
			this.uiNumericTextBox6.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox6.TabIndex = 13;
			this.uiNumericTextBox6.Text = "0";
			this.uiNumericTextBox6.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox6.WordWrap = false;
			// 
			// uiTextBox1
			// 
			this.uiTextBox1.bindingDataMember = "name";
			this.uiTextBox1.bindingDataSource = this.tablePolicy;
			this.uiTextBox1.Location = new System.Drawing.Point(160, 16);
			this.uiTextBox1.Name = "uiTextBox1";
			this.uiTextBox1.ReadOnly = true;
			this.uiTextBox1.Size = new System.Drawing.Size(304, 22);
			this.uiTextBox1.TabIndex = 14;
			this.uiTextBox1.TabStop = false;
			this.uiTextBox1.Text = "uiTextBox1";
			this.uiTextBox1.Value = "uiTextBox1";
			// 
			// cbChangePwd
			// 
			this.cbChangePwd.bindingDataMember = "change_pwd_on_next_login";
			this.cbChangePwd.bindingDataSource = this.tablePolicy;
			this.cbChangePwd.dataType = lib.info.DataType.None;
			this.cbChangePwd.Location = new System.Drawing.Point(160, 140);
			this.cbChangePwd.Name = "cbChangePwd";
			this.cbChangePwd.Size = new System.Drawing.Size(304, 24);
			this.cbChangePwd.TabIndex = 15;
			this.cbChangePwd.Text = "=UIViewUser.ChangePwd";
			// 
			// uiNumericTextBox7
			// 
			this.uiNumericTextBox7.bindingDataMember = "pwd_history_size";
			this.uiNumericTextBox7.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox7.DecimalDigits = 0;
			this.uiNumericTextBox7.Location = new System.Drawing.Point(400, 88);
			this.uiNumericTextBox7.Name = "uiNumericTextBox7";
			this.uiNumericTextBox7.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox7.TabIndex = 17;
			this.uiNumericTextBox7.Text = "0";
			this.uiNumericTextBox7.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox7.WordWrap = false;
			// 
			// uiLabel8
			// 
			this.uiLabel8.Location = new System.Drawing.Point(232, 92);
			this.uiLabel8.Name = "uiLabel8";
			this.uiLabel8.Size = new System.Drawing.Size(168, 16);
			this.uiLabel8.TabIndex = 16;
			this.uiLabel8.Text = "=UIViewPasswordPolicy.PwdHistorySize";
			// 
			// cbChangePwdOnAlert
			// 
			this.cbChangePwdOnAlert.bindingDataMember = "change_pwd_on_alert";
			this.cbChangePwdOnAlert.bindingDataSource = this.tablePolicy;
			this.cbChangePwdOnAlert.dataType = lib.info.DataType.None;
			this.cbChangePwdOnAlert.Location = new System.Drawing.Point(160, 164);
			this.cbChangePwdOnAlert.Name = "cbChangePwdOnAlert";
			this.cbChangePwdOnAlert.Size = new System.Drawing.Size(304, 24);
			this.cbChangePwdOnAlert.TabIndex = 18;
			this.cbChangePwdOnAlert.Text = "=UIViewPasswordPolicy.ChangePwdOnAlert";
			// 
			// uiNumericTextBox8
			// 
			this.uiNumericTextBox8.bindingDataMember = "inactive_day";
			this.uiNumericTextBox8.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox8.DecimalDigits = 0;
			this.uiNumericTextBox8.Location = new System.Drawing.Point(160, 88);
			this.uiNumericTextBox8.Name = "uiNumericTextBox8";
			this.uiNumericTextBox8.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox8.TabIndex = 20;
			this.uiNumericTextBox8.Text = "0";
			this.uiNumericTextBox8.Value = new System.Decimal(new int[] {
																			0,
																			0,
																			0,
																			0});
			this.uiNumericTextBox8.WordWrap = false;
			// 
			// uiLabel9
			// 
			this.uiLabel9.Location = new System.Drawing.Point(8, 92);
			this.uiLabel9.Name = "uiLabel9";
			this.uiLabel9.Size = new System.Drawing.Size(152, 16);
			this.uiLabel9.TabIndex = 19;
			this.uiLabel9.Text = "=UIViewPasswordPolicy.MaxInactiveDay";
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(8, 116);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(152, 16);
			this.uiLabel5.TabIndex = 21;
			this.uiLabel5.Text = "=UIViewPasswordPolicy.AlertDay";
			// 
			// uiLabel10
			// 
			this.uiLabel10.Location = new System.Drawing.Point(232, 116);
			this.uiLabel10.Name = "uiLabel10";
			this.uiLabel10.Size = new System.Drawing.Size(168, 16);
			this.uiLabel10.TabIndex = 22;
			this.uiLabel10.Text = "=UIViewPasswordPolicy.ExpiryDay";
			// 
			// UIViewPasswordPolicy
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.uiLabel10,
																		  this.uiLabel5,
																		  this.uiNumericTextBox8,
																		  this.uiLabel9,
																		  this.cbChangePwdOnAlert,
																		  this.uiNumericTextBox7,
																		  this.uiLabel8,
																		  this.cbChangePwd,
																		  this.uiTextBox1,
																		  this.uiNumericTextBox6,
																		  this.uiNumericTextBox5,
																		  this.uiNumericTextBox4,
																		  this.uiNumericTextBox3,
																		  this.uiNumericTextBox2,
																		  this.uiNumericTextBox1,
																		  this.uiLabel7,
																		  this.uiLabel4,
																		  this.uiLabel3,
																		  this.uiLabel2,
																		  this.uiLabel1});
			this.Name = "UIViewPasswordPolicy";
			this.Size = new System.Drawing.Size(480, 208);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePolicy)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Reads policy_code from row 0 only, so the saved policy must be the table's first row
		/// when this runs.
		/// </summary>
		private void datasetControl_DataSetSaveAfter(object sender, lib.ui.appform.UIDataSetControlDataSetEventArgs e)
		{
			ISecurityService service = (ISecurityService)
				ObjectRepository.getServerService(ServiceNames.SECURITY);
			service.removePasswordPolicyCache(tablePolicy.Rows[0]["policy_code"].ToString());
		}
	}
}
