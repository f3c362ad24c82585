/*
 * Lists the scheduled report jobs stored in the database and runs all of them in one pass,
 * printing and/or exporting each report. initializeUI loads the job rows into tableJobs through
 * dataSet and the saved export path into txtDir. btnReport_Click then walks tableJobs and builds
 * each report's parameter row from the function's init parameters, the job's stored report_param
 * XML and date defaults. Each job's outcome is appended to txtLog by addLog, and the finished log
 * is written into a date-named subfolder of the chosen directory.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.IO;

using lib.ui.control;
using lib.ui.form;

using lib.util;
using lib.convert;
using lib.data;
using lib.info;

namespace lib.ui.appform {
	public class UIViewReportJobRunner : UIFunctionFormView {

		private UILabel uiLabel1;
		private UIButton btnBrowse;
		private UIGrid gridReport;
		private UITextBox txtDir;
		private UITextBox txtLog;
		private UIDirectoryDialog dirDialog;
		private DataSet dataSet;
		private System.Data.DataTable tableJobs;
		private DataColumn dataColumn1;
		private DataColumn dataColumn2;
		private DataColumn dataColumn3;
		private DataColumn dataColumn4;
		private UIGridColumnStyle gsJobCode;
		private UIGridColumnStyle gsName;
		private UIGridColumnStyle gsDescription;
		private UIButton btnReport;
		private UIGridColumnStyle gsPrint;
		private DataColumn dataColumn5;
		private UIGridColumnStyle gsExport;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIViewReportJobRunner() {
			//This call is required by the Win Form Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridReport_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.gridReport = new lib.ui.control.UIGrid();
			this.tableJobs = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.gsJobCode = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsDescription = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsPrint = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsExport = new lib.ui.control.UIGridColumnStyle(this.components);
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtDir = new lib.ui.control.UITextBox();
			this.btnBrowse = new lib.ui.control.UIButton();
			this.btnReport = new lib.ui.control.UIButton();
			this.txtLog = new lib.ui.control.UITextBox();
			this.dirDialog = new lib.ui.control.UIDirectoryDialog(this.components);
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.gridReport)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableJobs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// gridReport
			// 
			this.gridReport.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridReport.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.gridReport.DataSource = this.tableJobs;
			gridReport_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>query</Caption><Columns Collection=\"true\"><Co" +
				"lumn0 ID=\"print_report\"><Caption>print_report</Caption><DataMember>print_report" +
				"</DataMember><Key>print_report</Key><Position>0</Position><Width>32</Width></Colu" +
				"mn0><Column1 ID=\"export_report\"><Caption>export_report</Caption><DataMember>exp" +
				"ort_report</DataMember><Key>export_report</Key><Position>1</Position><Width>31</" +
				"Width></Column1><Column2 ID=\"job_item_code\"><Caption>job_item_code</Caption><Data" +
				"Member>job_item_code</DataMember><Key>job_item_code</Key><Position>2</Position></" +
				"Column2><Column3 ID=\"report_name\"><Caption>report_name</Caption><DataMember>repo" +
				"rt_name</DataMember><Key>report_name</Key><Position>3</Position><Width>169</Width" +
				"></Column3><Column4 ID=\"description\"><Caption>description</Caption><DataMember>d" +
				"escription</DataMember><Key>description</Key><Position>4</Position><Width>205</Wi" +
				"dth></Column4></Columns><GroupCondition ID=\"\" /><Key>query</Key></RootTable></Gri" +
				"dEXLayoutData>";
			this.gridReport.DesignTimeLayout = gridReport_DesignTimeLayout;
			this.gridReport.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			this.gridReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.gridReport.gridAttribute.allowAddNew = false;
			this.gridReport.gridAttribute.allowDelete = false;
			this.gridReport.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																								   this.gsJobCode,
																								   this.gsName,
																								   this.gsDescription,
																								   this.gsPrint,
																								   this.gsExport});
			this.gridReport.Location = new System.Drawing.Point(8, 36);
			this.gridReport.Name = "gridReport";
			this.gridReport.Size = new System.Drawing.Size(560, 132);
			this.gridReport.TabIndex = 0;
			// 
			// tableJobs
			// 
			this.tableJobs.Columns.AddRange(new System.Data.DataColumn[] {
																		 this.dataColumn1,
																		 this.dataColumn2,
																		 this.dataColumn3,
																		 this.dataColumn4,
																		 this.dataColumn5});
			this.tableJobs.TableName = "query";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "job_item_code";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "report_name";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "description";
			// 
			// dataColumn4
			// 
			this.dataColumn4.ColumnName = "print_report";
			// 
			// dataColumn5
			// 
			this.dataColumn5.ColumnName = "export_report";
			// 
			// gsJobCode
			// 
			this.gsJobCode.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
			this.gsJobCode.headerText = "=Code";
			this.gsJobCode.key = "job_item_code";
			// 
			// gsName
			// 
			this.gsName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
			this.gsName.headerText = "=Name";
			this.gsName.key = "report_name";
			// 
			// gsDescription
			// 
			this.gsDescription.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
			this.gsDescription.headerText = "=Description";
			this.gsDescription.key = "description";
			// 
			// gsPrint
			// 
			this.gsPrint.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
			this.gsPrint.headerText = "=Btn.Print";
			this.gsPrint.key = "print_report";
			// 
			// gsExport
			// 
			this.gsExport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
			this.gsExport.headerText = "=Btn.Export";
			this.gsExport.key = "export_report";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=ReportDirectory";
			// 
			// txtDir
			// 
			this.txtDir.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.txtDir.Location = new System.Drawing.Point(112, 8);
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new System.Drawing.Size(308, 20);
			this.txtDir.TabIndex = 2;
			this.txtDir.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnBrowse.imageSize = new System.Drawing.Size(24, 24);
			this.btnBrowse.Location = new System.Drawing.Point(424, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 23);
			this.btnBrowse.TabIndex = 6;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnReport
			// 
			this.btnReport.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnReport.imageSize = new System.Drawing.Size(24, 24);
			this.btnReport.Location = new System.Drawing.Point(484, 8);
			this.btnReport.Name = "btnReport";
			this.btnReport.Size = new System.Drawing.Size(84, 23);
			this.btnReport.TabIndex = 7;
			this.btnReport.Text = "=Btn.Report";
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// txtLog
			// 
			this.txtLog.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.txtLog.Location = new System.Drawing.Point(8, 172);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtLog.Size = new System.Drawing.Size(560, 140);
			this.txtLog.TabIndex = 8;
			this.txtLog.Text = "";
			// 
			// dirDialog
			// 
			this.dirDialog.Description = "";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableJobs});
			// 
			// UIViewReportJobRunner
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.txtLog,
																		  this.btnReport,
																		  this.btnBrowse,
																		  this.txtDir,
																		  this.uiLabel1,
																		  this.gridReport});
			this.Name = "UIViewReportJobRunner";
			this.Size = new System.Drawing.Size(580, 320);
			((System.ComponentModel.ISupportInitialize)(this.gridReport)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableJobs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region event handler
		private void btnBrowse_Click(object sender, System.EventArgs e) {
			// The dialog is shown modally, owned by the form that contains this view; cancelling
			// leaves txtDir as it was.
			if (dirDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
				txtDir.Text = dirDialog.FullPath;
			}
		}

		#region utility method

		private void loadReportJobs() {
			System.Data.DataTable jobTable = ClientInfo.CurrentDBEngine.retrieveTable("UIViewReportJobRunner.GetJob", null);
			foreach (DataRow dr in jobTable.Rows) {
				// Replaces the stored function key with its translated message, so the grid and
				// the log show the translated name.
				dr["report_name"] = ClientInfo.msg("Func." + dr["report_name"]);	// translate func name
			}
			jobTable.AcceptChanges();		// clear modified status

			// copy data to job table
			jobTable.TableName = tableJobs.TableName;
			
			// Clearing first makes a reload replace the rows rather than append to them. Merge
			// matches tables by name, which is why jobTable was renamed to "query". By default
			// Merge also adds columns that tableJobs lacks, which is how func_code, report_param
			// and the export_file_* columns read later come to exist.
			dataSet.Clear();
			dataSet.Merge(jobTable);
		}

		private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}
		#endregion

		private void btnReport_Click(object sender, System.EventArgs e) {
			int jobSuccess = 0;
			int jobFailure = 0;

			txtLog.Text = null;
			// Server time is used, not the client clock. The yyyyMMdd stamp names both the
			// subfolder and the default export file names; an empty txtDir gives "/" followed by
			// the stamp.
			System.DateTime sysDate = ClientLib.getServerSysDateTime();
			string suffix = sysDate.ToString("yyyyMMdd");
			string dir = txtDir.Text;
			string targetDir = String.Concat(dir, "/", suffix);
			addLog(String.Concat("report export directory = ", targetDir));
			// Made once here: the exports and the run's log go into it, even when no job exports.
			Directory.CreateDirectory(targetDir);
			foreach(DataRow dr in tableJobs.Rows) {
				string jobCode = dr["job_item_code"].ToString();
				string reportName = dr["report_name"].ToString();
				string funcCode = dr["func_code"].ToString();
				string logHead = String.Concat("Job ", jobCode, " (", reportName, ") " );

				addLog(String.Concat(logHead, "started"));
				try {
					// If this throws, nothing is printed or exported and the catch below counts
					// the job as a failure.
					UIMainForm.activeMainForm.checkFunctionAccess(funcCode);

					string initParamStr = UIMainForm.activeMainForm.getFunctionAccessAction(funcCode).func_class_init_param;
					UIGridAttribute reportGridAttr = new UIGridAttribute();
					IEnumerable reportParams = ClientInfo.reportParam(initParamStr);
					reportGridAttr.initSelectionCriteria(reportParams);
					System.Data.DataTable reportTab = reportGridAttr.getDataTable();
					// The single default row is the one the stored parameters and date defaults
					// below are written into.
					reportTab.Rows.Add(reportTab.NewRow());		// add default row
					reportTab.AcceptChanges();					// so that it won't be changed

					System.Data.DataRow reportParamRow = null;
					string reportParamStr = dr["report_param"].ToString();
					string sortParam = null;
					// load datatable from reportdata xml
					try {
						System.Data.DataSet ds = new System.Data.DataSet();
						ds.ReadXml(new StringReader(reportParamStr));

						// param
						if (ds.Tables["param"] != null) {
							System.Data.DataTable prdt = ds.Tables["param"];
							if (prdt.Rows.Count > 0) {
								// Only the first row of the param and sort tables is used.
								reportParamRow = prdt.Rows[0];
							}
						}

						// sort
						if (ds.Tables["sort"] != null) {
							System.Data.DataTable prdt = ds.Tables["sort"];
							if (prdt.Rows.Count > 0) {
								sortParam = prdt.Rows[0]["name"].ToString();
							}
						}

					} catch (Exception exc) {
						debugOut("failed to load report_param : " + reportParamStr + Environment.NewLine + exc.Message);
					}

					// merge with init report
					if (reportParamRow != null) {
						Library.copyDataRow(reportParamRow, reportTab.Rows[0]);
					}

					if (reportParams != null) {
						foreach (System.Data.DataRow schemaDr in reportParams) {
							// Date columns that default to SYSDATE or are OPTIONAL get the server
							// date, after the copy, so any stored value for them is replaced.
							if (schemaDr["data_type"].ToString() == "D") {
								if (schemaDr["default"].ToString() == "SYSDATE" || schemaDr["chk_value"].ToString() == "OPTIONAL") {	// param default
									reportTab.Rows[0][schemaDr["col_name"].ToString()] = sysDate.Date;
								}
							}
						}
					}
					reportTab.AcceptChanges();

					ReportParam reportParam = UIViewReport.createReportParam(funcCode, reportTab);
					// The stored sort name replaces the report's sort only when it is non-empty.
					if (!Library.isEmpty(sortParam)) {
						reportParam.reportSortName = sortParam;
					}
					if (dr["print_report"].ToString() == "Y") {
						UIViewReportPreview.printReport(reportParam);
						addLog(String.Concat(logHead, "report printed"));
					}
					if (dr["export_report"].ToString() == "Y") {
						// determine file name
						string fileNamePart = dr["export_file_name"].ToString();
						// Spaces, slashes, backslashes and ampersands become underscores, so
						// "Sales/Stock A&B" is turned into "Sales_Stock_A_B" before it is placed
						// in a file name.
						reportName = reportName.Replace(' ', '_');
						reportName = reportName.Replace('/', '_');
						reportName = reportName.Replace('\\', '_');
						reportName = reportName.Replace('&', '_');
						if (Library.isEmpty(fileNamePart)) {
							// With no template, job J01 gives "Sales_Stock_A_B_J01_" plus the date
							// stamp.
							fileNamePart = String.Concat(reportName, "_", jobCode, "_", suffix);
						} else {
							// The template is expanded twice: first with the server date, then
							// with the "code" and "reportname" values.
							fileNamePart = TemplateConvertor.convertTemplate(fileNamePart, sysDate);
							System.Collections.IDictionary tplParam = new System.Collections.Hashtable();
							tplParam["code"] = jobCode;
							tplParam["reportname"] = reportName;
							fileNamePart = TemplateConvertor.convertTemplate(fileNamePart, tplParam);
						}
						string fileFormat = dr["export_file_format"].ToString();
						// export_file_format serves both as the file extension and as the format
						// passed to the exporter.
						UIViewReportPreview.exportReport(reportParam, String.Concat(targetDir, "/", fileNamePart, ".", fileFormat), fileFormat);
						addLog(String.Concat(logHead, "report exported to ", fileNamePart, ".", fileFormat));
					}
					// Saves the base directory, not the dated subfolder, so the next load offers
					// the same base path. This runs once for each job that reaches this point.
					ParameterRow pr = new ParameterRow();
					pr.addParameter("report_export_path", dir);
					Transaction trans = new Transaction();
					trans.addSqlStatement("UIViewReportJobRunner.UpdateExportPath", pr);
					ClientInfo.CurrentDBEngine.executeTransaction(trans);
					addLog(String.Concat(logHead, "completed"));
					jobSuccess ++;
				} catch (Exception exc) {
					// The error is handled and logged per job, so one failing job does not stop
					// the rest.
					Library.errHandle(this, exc);
					addLog(String.Concat(logHead, "error : ", Library.getLocalizedExceptionMessage(ClientInfo.CurrentLanguage, exc)));
					jobFailure ++;
				}
			}
			addLog(String.Concat(jobSuccess, " report(s) generated, ", jobFailure, " report(s) failed due to errors"));

			// save log, using server Date Time
			Library.writeTextFile(targetDir + "/ReportJob_" + ClientLib.getServerSysDateTime().ToString("yyyyMMdd_HHmmss") + ".log", txtLog.Text);
		}

		#endregion

		public override void initializeUI() {
			base.initializeUI ();		// load txlt
			// Runs after base.initializeUI, which loads the translations that loadReportJobs' msg
			// lookups use.
			loadReportJobs();
			loadExportPath();
		}

		private void loadExportPath() {
			System.Data.DataTable pt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewReportJobRunner.GetExportPath", null);
			// With no stored path, txtDir keeps its current text.
			if (pt.Rows.Count > 0) {
				txtDir.Text = pt.Rows[0]["report_export_path"].ToString();
			}
		}

		private void addLog(string a_msg) {
			txtLog.Text = String.Concat(txtLog.Text, "[", ClientLib.getServerSysDateTime(), "] ", a_msg, Environment.NewLine);
			// The run is synchronous on the UI thread, so DoEvents lets the log box repaint
			// between jobs.
			Application.DoEvents();
		}
	}
}
