/*
 * Edits one batch-report job item bound to tableItem: its code, description, report function,
 * print and export flags, export format and file name. The parameter button reads the XML stored
 * in report_param and opens UIViewReport as a dialog in setting mode, seeded with those values. On
 * OK the dialog's data set is written back to report_param as XML. initializeUI limits the report
 * combo to functions shown through UIViewReport. After the data set is cleared, the export format
 * and both flags are reset to defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using lib.info;
using lib.service;
using lib.util;
using lib.ui;
using lib.ui.control;
using lib.ui.form;

namespace lib.ui.appform
{
	/// <summary> 보고서 일괄인쇄
	/// </summary>
	public class UIViewReportJobItem : UIControlFormView
	{
		private UILabel uiLabel2;
		private UILabel uiLabel1;
		private UITextBox txtName;
		private UITextBox txtCode;
		private DataTable tableItem;
		private UILabel uiLabel3;
		private UIButton btnReportParam;
		private UICheckBox uiCheckBox1;
		private UICheckBox uiCheckBox2;
		private UITextBox uiTextBox1;
		private UICombo uiCombo2;
		private UILabel uiLabel4;
		private UICombo txtReport;
		private UILabel uiLabel5;
		/// <summary> Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIViewReportJobItem()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> Clean up any resources being used.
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
			Janus.Windows.GridEX.GridEXLayout txtJobCode_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			Janus.Windows.GridEX.GridEXLayout grdSum_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtName = new lib.ui.control.UITextBox();
			this.tableItem = new System.Data.DataTable();
			this.txtCode = new lib.ui.control.UITextBox();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.btnReportParam = new lib.ui.control.UIButton();
			this.uiCheckBox1 = new lib.ui.control.UICheckBox();
			this.uiCheckBox2 = new lib.ui.control.UICheckBox();
			this.uiTextBox1 = new lib.ui.control.UITextBox();
			this.txtReport = new lib.ui.control.UICombo();
			this.uiCombo2 = new lib.ui.control.UICombo();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.uiLabel5 = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableItem)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																																 this.tableItem});
			// 
			// datasetControl
			// 
			this.datasetControl.controlKey = "REPORT_JOB_ITEM";
			this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(8, 32);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.TabIndex = 7;
			this.uiLabel2.Text = "=Name";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.TabIndex = 6;
			this.uiLabel1.Text = "=Code";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.bindingDataMember = "description";
			this.txtName.bindingDataSource = this.tableItem;
			this.txtName.Location = new System.Drawing.Point(112, 32);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(428, 20);
			this.txtName.TabIndex = 5;
			this.txtName.Text = "";
			// 
			// tableItem
			// 
			this.tableItem.TableName = "report_jobs_item";
			// 
			// txtCode
			// 
			this.txtCode.bindingDataMember = "job_item_code";
			this.txtCode.bindingDataSource = this.tableItem;
			this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtCode.Location = new System.Drawing.Point(112, 8);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(96, 20);
			this.txtCode.TabIndex = 4;
			this.txtCode.Text = "";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(8, 56);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.TabIndex = 9;
			this.uiLabel3.Text = "=Menu.REPORT";
			// 
			// btnReportParam
			// 
			this.btnReportParam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReportParam.imageSize = new System.Drawing.Size(24, 24);
			this.btnReportParam.Location = new System.Drawing.Point(380, 60);
			this.btnReportParam.Name = "btnReportParam";
			this.btnReportParam.Size = new System.Drawing.Size(160, 24);
			this.btnReportParam.TabIndex = 10;
			this.btnReportParam.Text = "=UIViewReportJobItem.SetReportParam";
			this.btnReportParam.Click += new System.EventHandler(this.btnReportParam_Click);
			// 
			// uiCheckBox1
			// 
			this.uiCheckBox1.bindingDataMember = "print_report";
			this.uiCheckBox1.bindingDataSource = this.tableItem;
			this.uiCheckBox1.dataType = lib.info.DataType.CHAR;
			this.uiCheckBox1.Location = new System.Drawing.Point(112, 88);
			this.uiCheckBox1.Name = "uiCheckBox1";
			this.uiCheckBox1.Size = new System.Drawing.Size(84, 24);
			this.uiCheckBox1.TabIndex = 11;
			this.uiCheckBox1.Text = "=Btn.Print";
			// 
			// uiCheckBox2
			// 
			this.uiCheckBox2.bindingDataMember = "export_report";
			this.uiCheckBox2.bindingDataSource = this.tableItem;
			this.uiCheckBox2.dataType = lib.info.DataType.CHAR;
			this.uiCheckBox2.Location = new System.Drawing.Point(112, 112);
			this.uiCheckBox2.Name = "uiCheckBox2";
			this.uiCheckBox2.Size = new System.Drawing.Size(84, 24);
			this.uiCheckBox2.TabIndex = 12;
			this.uiCheckBox2.Text = "=Btn.Export";
			// 
			// uiTextBox1
			// 
			this.uiTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTextBox1.bindingDataMember = "export_file_name";
			this.uiTextBox1.bindingDataSource = this.tableItem;
			this.uiTextBox1.Location = new System.Drawing.Point(200, 140);
			this.uiTextBox1.Name = "uiTextBox1";
			this.uiTextBox1.nullText = "=(Default)";
			this.uiTextBox1.Size = new System.Drawing.Size(340, 20);
			this.uiTextBox1.TabIndex = 13;
			this.uiTextBox1.Text = "uiTextBox1";
			this.uiTextBox1.Value = "uiTextBox1";
			// 
			// txtReport
			// 
			this.txtReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtReport.BackColor = System.Drawing.SystemColors.Window;
			this.txtReport.bindingDataMember = "func_code";
			this.txtReport.bindingDataSource = this.tableItem;
			this.txtReport.ComboStyle = Janus.Windows.GridEX.ComboStyle.DropDown;
			this.txtReport.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			txtJobCode_DesignTimeLayout.LayoutString = @"<GridEXLayoutData><RootTable><GroupCondition ID="""" /></RootTable><WatermarkImage /><AllowEdit>False</AllowEdit><ExpandableGroups>False</ExpandableGroups><GroupByBoxVisible>False</GroupByBoxVisible><HideSelection>Highlight</HideSelection></GridEXLayoutData>";
			this.txtReport.DesignTimeLayout = txtJobCode_DesignTimeLayout;
			this.txtReport.DisplayMember = "";
			this.txtReport.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtReport.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
			this.txtReport.Location = new System.Drawing.Point(112, 60);
			this.txtReport.Name = "txtReport";
			this.txtReport.Size = new System.Drawing.Size(264, 20);
			this.txtReport.TabIndex = 14;
			this.txtReport.ValueMember = "";
			// 
			// uiCombo2
			// 
			this.uiCombo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiCombo2.BackColor = System.Drawing.SystemColors.Window;
			this.uiCombo2.bindingDataMember = "export_file_format";
			this.uiCombo2.bindingDataSource = this.tableItem;
			this.uiCombo2.ComboStyle = Janus.Windows.GridEX.ComboStyle.DropDown;
			this.uiCombo2.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			grdSum_DesignTimeLayout.LayoutString = @"<GridEXLayoutData><RootTable><GroupCondition ID="""" /></RootTable><WatermarkImage /><AllowEdit>False</AllowEdit><ExpandableGroups>False</ExpandableGroups><GroupByBoxVisible>False</GroupByBoxVisible><HideSelection>Highlight</HideSelection></GridEXLayoutData>";
			this.uiCombo2.DesignTimeLayout = grdSum_DesignTimeLayout;
			this.uiCombo2.DisplayMember = "";
			this.uiCombo2.ForeColor = System.Drawing.SystemColors.WindowText;
			this.uiCombo2.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
			this.uiCombo2.Location = new System.Drawing.Point(200, 116);
			this.uiCombo2.lookupCondition = "REPORT_EXPORT";
			this.uiCombo2.lookupKey = "SYS_LOOKUP";
			this.uiCombo2.Name = "uiCombo2";
			this.uiCombo2.Size = new System.Drawing.Size(340, 20);
			this.uiCombo2.TabIndex = 15;
			this.uiCombo2.ValueMember = "";
			// 
			// uiLabel4
			// 
			this.uiLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiLabel4.Location = new System.Drawing.Point(204, 164);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(336, 23);
			this.uiLabel4.TabIndex = 16;
			this.uiLabel4.Text = "{reportname}_{code}_{yyyyMMdd}";
			this.uiLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(112, 140);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(84, 23);
			this.uiLabel5.TabIndex = 17;
			this.uiLabel5.Text = "=Filename";
			// 
			// UIViewReportJobItem
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.uiLabel5,
																																	this.uiLabel4,
																																	this.uiCombo2,
																																	this.txtReport,
																																	this.uiTextBox1,
																																	this.uiCheckBox2,
																																	this.uiCheckBox1,
																																	this.btnReportParam,
																																	this.uiLabel3,
																																	this.uiLabel2,
																																	this.uiLabel1,
																																	this.txtName,
																																	this.txtCode});
			this.Name = "UIViewReportJobItem";
			this.Size = new System.Drawing.Size(552, 200);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableItem)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void debugOut(Object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		private void btnReportParam_Click(object sender, System.EventArgs e)
		{
			// 기존에 설정한 리포트 파라미터 스트링을 오픈
			DataRow param_row = null;
			String param_sort = null;
			// Commits pending edits so report_param and func_code are read from the current
			// values.
			endCurrentEdit(tableItem);

			String xmlReportParam = currentEditingRow(tableItem)["report_param"].ToString();
			try
			{
				DataSet param_set = new DataSet();
				// An empty or malformed string makes ReadXml throw; it is only logged, and the
				// dialog opens without saved values.
				param_set.ReadXml(new System.IO.StringReader(xmlReportParam));

				if (param_set.Tables["param"] != null)
				{
					DataTable table = param_set.Tables["param"];
					if (table.Rows.Count > 0)
					{
						param_row = table.Rows[0];
					}
				}

				if (param_set.Tables["sort"] != null)
				{
					DataTable table = param_set.Tables["sort"];
					if (table.Rows.Count > 0)
					{
						// Tables "param" and "sort" match what getSettingDataSet produces, so
						// saved settings round-trip.
						param_sort = table.Rows[0]["name"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				debugOut("failed to load report_param : " + xmlReportParam + Environment.NewLine + ex.Message);
			}

			// 다이얼로그 박스 호출
			DataRow currentFunctionRow = currentEditingRow(tableItem);
			string func_id = currentFunctionRow["func_code"].ToString();
			// Access is checked before the function's report key is read.
			UIMainForm.activeMainForm.checkFunctionAccess(func_id);
			string report_key = UIMainForm.activeMainForm.getFunctionAccessAction(func_id).func_class_init_param;
			UIViewReport view = new UIViewReport(report_key);
			view.autoCreateToolBar = false;
			lib.ui.form.UIForm form = UIForm.createDialog(view);

			// The saved row and sort are applied after the view exists and before it is shown.
			view.setSettingModeEnabled(param_row, param_sort);

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				DataSet set = view.getSettingDataSet();
				// GetXml serialises both tables into the string later parsed by this handler.
				String xmlParamString = set.GetXml();

				currentEditingRow(tableItem)["report_param"] = xmlParamString;
				endCurrentEdit(tableItem);
			}
			// Disposed after either dialog result.
			form.Dispose();
		}

		/// <summary> 화면 초기화
		/// </summary>
		public override void initializeUI()
		{
			base.initializeUI();

			ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			DataTable function_table = securityService.getAllFunction(ClientInfo.CurrentLanguage).Copy();
			// Select() returns an array, so rows can be deleted during the loop; AcceptChanges
			// then removes them. Only rows with a func_code whose func_class equals UIViewReport's
			// full type name remain.
			foreach (DataRow row in function_table.Select())
			{
				if (Library.isEmpty(row["func_code"]) ||
					row["func_class"].ToString() != new UIViewReport().GetType().FullName)
				{
					row.Delete();
				}
			}
			function_table.AcceptChanges();
			txtReport.initLookup("REPORT_FUNC", function_table);
		}

		private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			DataRow row = currentEditingRow(tableItem);
			// Defaults after a clear: format "rpt" and both CHAR flags "N".
			row["export_file_format"] = "rpt";
			row["export_report"] = "N";
			row["print_report"] = "N";
			endCurrentEdit(tableItem);
		}
	}
}
