/*
 * Lists database-defined import and export interface entries and moves their files through the
 * server report service. On the import tab, Upload sends each ticked entry's resolved file
 * templates to the server import folder and stamps the upload time. Process then runs a script per
 * file and the sqlProcess query, collecting the rows it returns into tableProcessError. On the
 * export tab, each ticked entry either runs sqlExport directly, or runs a script and writes the
 * downloaded result to every file template. All grids bind to tables of one DataSet, refilled by
 * Clear followed by Merge, and initializeUI must run first because it sets the date the log query
 * and trade date picker use.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using lib.exception;
using lib.util;
using lib.info;
using lib.convert;
using lib.data;
using lib.service;
using lib.ui.control;
using lib.ui.events;

namespace lib.ui.appform
{
	/// <summary>
	/// A view whose behaviour is driven by table rows; subclasses can override beforeProcess and
	/// beforeExport to adjust script parameters, and listeners can react to AfterFileProcessed.
	/// </summary>
	public class UIViewInterfaceFile : lib.ui.form.UIFunctionFormView
	{
		/// <summary>
		/// Raised after Process has refreshed the upload grid and the log; an exception thrown by a
		/// handler is passed to ClientLib.errHandle and does not stop the result display.
		/// </summary>
		public event EventHandler AfterFileProcessed;

		protected UIDateTimePicker dateTradeDate;
		private UIButton btnExport;
		private UIGroupBox grpExport;
		private UIButton btnUpload;
		private UIButton btnProcess;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private UILabel uiLabel1;

		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableData;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private UIGrid gridData;
		private lib.ui.control.UIGridColumnStyle gsAction;
		private lib.ui.control.UIGridColumnStyle gsName;
		private lib.ui.control.UIGridColumnStyle gsUploadTime;
		private lib.ui.control.UIGridColumnStyle gsProcessTime;

		private UIGroupBox grpImport;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Query key run by runUploadStoredProc, with its table_name placeholder replaced by the
		/// row's upload_program; its result rows must carry a sortorder column.
		/// </summary>
		private string _sqlProcess = "UIViewInterfaceFile.PNSUpload";
		[DefaultValue("UIViewInterfaceFile.PNSUpload")]
		public string sqlProcess
		{
			set { _sqlProcess = value; }
			get { return _sqlProcess; }
		}

		/// <summary>
		/// Query key used only for export entries with no download_type, with its download_program
		/// placeholder replaced by the row's value; its result table is discarded.
		/// </summary>
		private string _sqlExport = "UIViewInterfaceFile.PNSExport";
		[DefaultValue("UIViewInterfaceFile.PNSExport")]
		public string sqlExport
		{
			set { _sqlExport = value; }
			get { return _sqlExport; }
		}
		/// <summary>
		/// Sets the starting export tick of every row and the Export All box on each export
		/// refresh.
		/// </summary>
		private bool _exportAllOnDefault = true;
		[DefaultValue(true)]
		public bool exportAllOnDefault
		{
			set { _exportAllOnDefault = value; }
			get { return _exportAllOnDefault; }
		}


		private UIGrid gridLog;
		private UIGroupBox grpLog;
		private lib.ui.control.UIGridColumnStyle gsLogTime;
		private lib.ui.control.UIGridColumnStyle gsLogUser;
		private lib.ui.control.UIGridColumnStyle gsLogRemark;
		private System.Data.DataTable tableLog;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;

		private System.Data.DataTable tableExport;
		private System.Data.DataColumn dataColumn8;
		private System.Data.DataColumn dataColumn9;
		private System.Data.DataColumn dataColumn10;
		private System.Data.DataColumn dataColumn11;
		private UIGrid gridExport;
		private lib.ui.control.UIGridColumnStyle gsExportAction;
		private lib.ui.control.UIGridColumnStyle gsExport;
		private lib.ui.control.UIGridColumnStyle gsExportName;
		private lib.ui.control.UIGridColumnStyle gsExportTime;
		/// <summary>
		/// Has no designed columns; its schema comes from the first merged procedure result, and it
		/// is cleared at the start of each Process run.
		/// </summary>
		private System.Data.DataTable tableProcessError;
		private lib.ui.control.UIGridColumnStyle gsImport;
		private DataColumn dataColumn12;
		private UICheckBox cbImportAll;
		private UICheckBox cbExportAll;
		private UITabControl uiTabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// Server date set in initializeUI and passed to the log query; it stays at DateTime's
		/// default until then.
		/// </summary>
		private DateTime today;

		public UIViewInterfaceFile()
		{
			// This call is required by the Windows Form Designer.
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
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout gridData_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout gridExport_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout gridLog_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.gridData = new lib.ui.control.UIGrid();
            this.tableData = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn12 = new System.Data.DataColumn();
            this.gsAction = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsUploadTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsProcessTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsImport = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataSet = new System.Data.DataSet();
            this.tableLog = new System.Data.DataTable();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.tableExport = new System.Data.DataTable();
            this.dataColumn8 = new System.Data.DataColumn();
            this.dataColumn9 = new System.Data.DataColumn();
            this.dataColumn10 = new System.Data.DataColumn();
            this.dataColumn11 = new System.Data.DataColumn();
            this.tableProcessError = new System.Data.DataTable();
            this.grpImport = new lib.ui.control.UIGroupBox();
            this.cbImportAll = new lib.ui.control.UICheckBox();
            this.btnProcess = new lib.ui.control.UIButton();
            this.btnUpload = new lib.ui.control.UIButton();
            this.grpExport = new lib.ui.control.UIGroupBox();
            this.cbExportAll = new lib.ui.control.UICheckBox();
            this.btnExport = new lib.ui.control.UIButton();
            this.gridExport = new lib.ui.control.UIGrid();
            this.gsExportAction = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExport = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExportName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExportTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.dateTradeDate = new lib.ui.control.UIDateTimePicker();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.grpLog = new lib.ui.control.UIGroupBox();
            this.gridLog = new lib.ui.control.UIGrid();
            this.gsLogTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogUser = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogRemark = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiTabControl1 = new lib.ui.control.UITabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).BeginInit();
            this.grpImport.SuspendLayout();
            this.grpExport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridExport)).BeginInit();
            this.grpLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
            this.uiTabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gridData.AutomaticSort = false;
            this.gridData.DataSource = this.tableData;
            gridData_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>data</Caption><Columns Collection=\"true\"><Column0 ID=\"action\"><Caption>action</Caption><DataMember>action</DataMember><Key>action</Key><Position>0</Position><Width>60</Width></Column0><Column1 ID=\"import\"><Caption>import</Caption><DataMember>import</DataMember><Key>import</Key><Position>1</Position><Width>44</Width></Column1><Column2 ID=\"name\"><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>2</Position><Width>238</Width></Column2><Column3 ID=\"upload_time\"><Caption>upload_time</Caption><DataMember>upload_time</DataMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>CalendarCombo</EditType><FormatString>d</FormatString><Key>upload_time</Key><Position>3</Position><Width>120</Width></Column3><Column4 ID=\"process_time\"><Caption>process_time</Caption><DataMember>process_time</DataMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>CalendarCombo</EditType><FormatString>d</FormatString><Key>process_time</Key><Position>4</Position><Width>115</Width></Column4></Columns><GroupCondition ID=\"\" /><Key>data</Key></RootTable></GridEXLayoutData>";
            this.gridData.DesignTimeLayout = gridData_DesignTimeLayout;
            this.gridData.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
            this.gridData.gridAttribute.allowAddNew = false;
            this.gridData.gridAttribute.allowDelete = false;
            this.gridData.gridAttribute.columnAutoResize = false;
            this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsAction,
            this.gsName,
            this.gsUploadTime,
            this.gsProcessTime,
            this.gsImport});
            this.gridData.Hierarchical = true;
            this.gridData.Location = new System.Drawing.Point(8, 16);
            this.gridData.Name = "gridData";
            this.gridData.Size = new System.Drawing.Size(596, 283);
            this.gridData.TabIndex = 21;
            // 
            // tableData
            // 
            this.tableData.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4,
            this.dataColumn12});
            this.tableData.TableName = "data";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "name";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "upload_time";
            this.dataColumn2.DataType = typeof(System.DateTime);
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "process_time";
            this.dataColumn3.DataType = typeof(System.DateTime);
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "action";
            // 
            // dataColumn12
            // 
            this.dataColumn12.ColumnName = "import";
            // 
            // gsAction
            // 
            this.gsAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
            this.gsAction.headerText = "";
            this.gsAction.key = "action";
            this.gsAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsAction_LinkClicked);
            // 
            // gsName
            // 
            this.gsName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsName.headerText = "=UIViewInterfaceFile.FileType";
            this.gsName.key = "name";
            // 
            // gsUploadTime
            // 
            this.gsUploadTime.dataType = lib.info.DataType.DATETIME;
            this.gsUploadTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsUploadTime.formatString = "G";
            this.gsUploadTime.headerText = "=UIViewInterfaceFile.UploadTime";
            this.gsUploadTime.key = "upload_time";
            // 
            // gsProcessTime
            // 
            this.gsProcessTime.dataType = lib.info.DataType.DATETIME;
            this.gsProcessTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsProcessTime.formatString = "G";
            this.gsProcessTime.headerText = "=UIViewInterfaceFile.ProcessTime";
            this.gsProcessTime.key = "process_time";
            // 
            // gsImport
            // 
            this.gsImport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsImport.headerText = "=Btn.Import";
            this.gsImport.key = "import";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableData,
            this.tableLog,
            this.tableExport,
            this.tableProcessError});
            // 
            // tableLog
            // 
            this.tableLog.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn5,
            this.dataColumn6,
            this.dataColumn7});
            this.tableLog.TableName = "log";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "sys_updtime";
            this.dataColumn5.DataType = typeof(System.DateTime);
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "sys_user";
            // 
            // dataColumn7
            // 
            this.dataColumn7.ColumnName = "remark";
            // 
            // tableExport
            // 
            this.tableExport.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn8,
            this.dataColumn9,
            this.dataColumn10,
            this.dataColumn11});
            this.tableExport.TableName = "export";
            // 
            // dataColumn8
            // 
            this.dataColumn8.ColumnName = "name";
            // 
            // dataColumn9
            // 
            this.dataColumn9.ColumnName = "download_time";
            this.dataColumn9.DataType = typeof(System.DateTime);
            // 
            // dataColumn10
            // 
            this.dataColumn10.ColumnName = "action";
            // 
            // dataColumn11
            // 
            this.dataColumn11.ColumnName = "export";
            // 
            // tableProcessError
            // 
            this.tableProcessError.TableName = "process_error";
            // 
            // grpImport
            // 
            this.grpImport.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.cbImportAll,
            this.btnProcess,
            this.btnUpload,
            this.gridData});
            this.grpImport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpImport.Name = "grpImport";
            this.grpImport.Size = new System.Drawing.Size(612, 339);
            this.grpImport.TabIndex = 22;
            this.grpImport.TabStop = false;
            this.grpImport.Text = "";
            // 
            // cbImportAll
            // 
            this.cbImportAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbImportAll.dataType = lib.info.DataType.BOOLEAN;
            this.cbImportAll.Location = new System.Drawing.Point(8, 303);
            this.cbImportAll.Name = "cbImportAll";
            this.cbImportAll.Size = new System.Drawing.Size(136, 24);
            this.cbImportAll.TabIndex = 26;
            this.cbImportAll.Text = "=UIViewInterfaceFile.ImportAll";
            this.cbImportAll.CheckedChanged += new System.EventHandler(this.cbImportAll_CheckedChanged);
            // 
            // btnProcess
            // 
            this.btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProcess.imageSize = new System.Drawing.Size(24, 24);
            this.btnProcess.Location = new System.Drawing.Point(260, 303);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(104, 28);
            this.btnProcess.TabIndex = 25;
            this.btnProcess.Text = "=Btn.Process";
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUpload.imageSize = new System.Drawing.Size(24, 24);
            this.btnUpload.Location = new System.Drawing.Point(152, 303);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(104, 28);
            this.btnUpload.TabIndex = 24;
            this.btnUpload.Text = "=Btn.UploadFile";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // grpExport
            // 
            this.grpExport.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.cbExportAll,
            this.btnExport,
            this.gridExport,
            this.uiLabel1,
            this.dateTradeDate});
            this.grpExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExport.Name = "grpExport";
            this.grpExport.Size = new System.Drawing.Size(612, 311);
            this.grpExport.TabIndex = 23;
            this.grpExport.TabStop = false;
            this.grpExport.Text = "";
            // 
            // cbExportAll
            // 
            this.cbExportAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbExportAll.Checked = true;
            this.cbExportAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbExportAll.dataType = lib.info.DataType.BOOLEAN;
            this.cbExportAll.Location = new System.Drawing.Point(8, 279);
            this.cbExportAll.Name = "cbExportAll";
            this.cbExportAll.Size = new System.Drawing.Size(136, 24);
            this.cbExportAll.TabIndex = 27;
            this.cbExportAll.Text = "=UIViewInterfaceFile.ExportAll";
            this.cbExportAll.CheckedChanged += new System.EventHandler(this.cbExportAll_CheckedChanged);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.imageSize = new System.Drawing.Size(24, 24);
            this.btnExport.Location = new System.Drawing.Point(324, 279);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(104, 28);
            this.btnExport.TabIndex = 23;
            this.btnExport.Text = "=Btn.Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // gridExport
            // 
            this.gridExport.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gridExport.AutomaticSort = false;
            this.gridExport.DataSource = this.tableExport;
            gridExport_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>export</Caption><Columns Collection=\"true\"><Column0 ID=\"action\"><Caption>action</Caption><DataMember>action</DataMember><Key>action</Key><Position>0</Position><Width>61</Width></Column0><Column1 ID=\"export\"><Caption>export</Caption><DataMember>export</DataMember><Key>export</Key><Position>1</Position><Width>45</Width></Column1><Column2 ID=\"name\"><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>2</Position><Width>327</Width></Column2><Column3 ID=\"download_time\"><Caption>download_time</Caption><DataMember>download_time</DataMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>CalendarCombo</EditType><FormatString>d</FormatString><Key>download_time</Key><Position>3</Position><Width>140</Width></Column3></Columns><GroupCondition ID=\"\" /><Key>export</Key></RootTable></GridEXLayoutData>";
            this.gridExport.DesignTimeLayout = gridExport_DesignTimeLayout;
            this.gridExport.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.gridExport.gridAttribute.allowAddNew = false;
            this.gridExport.gridAttribute.allowDelete = false;
            this.gridExport.gridAttribute.columnAutoResize = false;
            this.gridExport.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsExportAction,
            this.gsExport,
            this.gsExportName,
            this.gsExportTime});
            this.gridExport.Hierarchical = true;
            this.gridExport.Location = new System.Drawing.Point(8, 16);
            this.gridExport.Name = "gridExport";
            this.gridExport.Size = new System.Drawing.Size(596, 259);
            this.gridExport.TabIndex = 22;
            // 
            // gsExportAction
            // 
            this.gsExportAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
            this.gsExportAction.key = "action";
            this.gsExportAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsExportAction_LinkClicked);
            // 
            // gsExport
            // 
            this.gsExport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsExport.headerText = "=Btn.Export";
            this.gsExport.key = "export";
            // 
            // gsExportName
            // 
            this.gsExportName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsExportName.headerText = "=UIViewInterfaceFile.FileType";
            this.gsExportName.key = "name";
            // 
            // gsExportTime
            // 
            this.gsExportTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsExportTime.headerText = "=UIViewInterfaceFile.ExportTime";
            this.gsExportTime.key = "download_time";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiLabel1.Location = new System.Drawing.Point(156, 283);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(56, 23);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "=Date";
            // 
            // dateTradeDate
            // 
            this.dateTradeDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateTradeDate.BindableValue = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
            // 
            // dateTradeDate.DropDownCalendar
            // 
            this.dateTradeDate.DropDownCalendar.Size = new System.Drawing.Size(2, 37);
            this.dateTradeDate.DropDownCalendar.TabIndex = 0;
            this.dateTradeDate.Location = new System.Drawing.Point(216, 283);
            this.dateTradeDate.Name = "dateTradeDate";
            this.dateTradeDate.Size = new System.Drawing.Size(104, 22);
            this.dateTradeDate.TabIndex = 0;
            this.dateTradeDate.Value = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.Filter = "TXT|*.txt|CSV|*.csv";
            // 
            // grpLog
            // 
            this.grpLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpLog.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.gridLog});
            this.grpLog.Location = new System.Drawing.Point(8, 376);
            this.grpLog.Name = "grpLog";
            this.grpLog.Size = new System.Drawing.Size(620, 216);
            this.grpLog.TabIndex = 24;
            this.grpLog.TabStop = false;
            this.grpLog.Text = "=Log";
            // 
            // gridLog
            // 
            this.gridLog.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gridLog.DataSource = this.tableLog;
            gridLog_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>log</Caption><Columns Collection=\"true\"><Column0 ID=\"sys_updtime\"><Caption>sys_updtime</Caption><DataMember>sys_updtime</DataMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>CalendarCombo</EditType><FormatString>d</FormatString><Key>sys_updtime</Key><Position>0</Position><Width>140</Width></Column0><Column1 ID=\"sys_user\"><Caption>sys_user</Caption><DataMember>sys_user</DataMember><Key>sys_user</Key><Position>1</Position><Width>73</Width></Column1><Column2 ID=\"remark\"><DataMember>remark</DataMember><Key>remark</Key><Position>2</Position><Width>349</Width></Column2></Columns><GroupCondition ID=\"\" /><Key>log</Key></RootTable></GridEXLayoutData>";
            this.gridLog.DesignTimeLayout = gridLog_DesignTimeLayout;
            this.gridLog.gridAttribute.allowAddNew = false;
            this.gridLog.gridAttribute.allowDelete = false;
            this.gridLog.gridAttribute.allowEdit = false;
            this.gridLog.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.gridLog.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsLogTime,
            this.gsLogUser,
            this.gsLogRemark});
            this.gridLog.Location = new System.Drawing.Point(8, 20);
            this.gridLog.Name = "gridLog";
            this.gridLog.Size = new System.Drawing.Size(604, 188);
            this.gridLog.TabIndex = 0;
            // 
            // gsLogTime
            // 
            this.gsLogTime.headerText = "=Time";
            this.gsLogTime.key = "sys_updtime";
            // 
            // gsLogUser
            // 
            this.gsLogUser.headerText = "=User";
            this.gsLogUser.key = "sys_user";
            // 
            // gsLogRemark
            // 
            this.gsLogRemark.key = "remark";
            // 
            // uiTabControl1
            // 
            this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.uiTabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabPage1,
            this.tabPage2});
            this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
            this.uiTabControl1.Name = "uiTabControl1";
            this.uiTabControl1.SelectedIndex = 0;
            this.uiTabControl1.Size = new System.Drawing.Size(620, 364);
            this.uiTabControl1.TabIndex = 25;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.grpImport});
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(612, 339);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "=Btn.Import";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.grpExport});
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(612, 311);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "=Btn.Export";
            // 
            // UIViewInterfaceFile
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.uiTabControl1,
            this.grpLog});
            this.Name = "UIViewInterfaceFile";
            this.Size = new System.Drawing.Size(636, 600);
            this.Load += new System.EventHandler(this.UIViewInterfaceFile_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).EndInit();
            this.grpImport.ResumeLayout(false);
            this.grpExport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridExport)).EndInit();
            this.grpLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
            this.uiTabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		public override void initializeUI()
		{
			base.initializeUI();

			// Taken from the server rather than the local clock, so the picker default and the log
			// filter follow the server's date.
			today = ClientLib.getServerSysDate();

			dateTradeDate.Value = today;
			refreshUploadGrid();
			refreshExportGrid();
			refreshLog();
		}

		private void UIViewInterfaceFile_Load(object sender, System.EventArgs e)
		{

		}

		private void refreshLog()
		{
			ParameterRow pr = new ParameterRow();
			pr.addParameter("today", today);
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetLog", pr);
			foreach (DataRow r in dt.Rows)
			{
				// Rows whose success count is exactly 0 are flagged with a row error so the grid
				// marks them; a null count is left unflagged.
				if (!r.IsNull("success_cnt") && Library.toInt(r["success_cnt"]) == 0)
				{
					r.RowError = ClientInfo.msg("Msg.RecUploaded", "0");
				}
			}

			dt.AcceptChanges();
			// Merge matches tables by name, so the name must equal tableLog's or the rows would
			// land in a new table; extra result columns are added to the target table by Merge's
			// default schema handling.
			dt.TableName = this.tableLog.TableName;
			tableLog.Clear();
			dataSet.Merge(dt);
			tableLog.AcceptChanges();
		}

		private void refreshExportGrid()
		{
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetExportStatus", null);
			dt.TableName = this.tableExport.TableName;
			tableExport.Clear();
			dataSet.Merge(dt);
			foreach (DataRow r in tableExport.Rows)
			{
				// The name shown in the grid gets a file count only when download_type is set, as
				// setExportName does.
				setExportName(r, UIViewInterfaceFileAdd.getFileCount(r["download_files"].ToString()));
				if (Library.isEmpty(r["download_type"]))
				{
					// Entries without download_type are run through sqlExport and have no file
					// list, so no Add File link is offered.
					r["action"] = string.Empty;
				}
				else
				{
					r["action"] = ClientInfo.msg("Btn.AddFile");
				}
				r["export"] = exportAllOnDefault ? "Y" : "N";
			}
			// Changing Checked raises cbExportAll_CheckedChanged, which re-applies the same Y or N
			// to every row.
			cbExportAll.Checked = this.exportAllOnDefault;
			tableExport.AcceptChanges();
		}

		private void refreshUploadGrid()
		{
			// Clear wipes the import ticks, so the seq values ticked before the refresh are kept
			// here as keys and re-applied afterwards; for example, ticks on seq 3 and 7 survive
			// the reload only for those two seqs.
			IDictionary selectedItems = new System.Collections.Hashtable();
			foreach (DataRow r in tableData.Select())
			{
				if (r["import"].ToString() == "Y")
				{
					selectedItems[r["seq"].ToString()] = null;
				}
			}
			// Columns such as seq, upload_type, upload_files and upload_program exist in tableData
			// only because Merge adds them from this result.
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetUploadStatus", null);
			dt.TableName = this.tableData.TableName;
			tableData.Clear();
			dataSet.Merge(dt);
			foreach (DataRow r in tableData.Rows)
			{
				setUploadName(r, UIViewInterfaceFileAdd.getFileCount(r["upload_files"].ToString()));
				if (selectedItems.Contains(r["seq"].ToString()))
				{
					r["import"] = "Y";
				}
				if (Library.isEmpty(r["upload_type"]))
				{
					r["action"] = string.Empty;
				}
				else
				{
					r["action"] = ClientInfo.msg("Btn.AddFile");
					// An upload newer than the last process, say uploaded at 10:05 and processed
					// at 09:00, is flagged as not processed; an older upload processed on a later
					// day is flagged as a different date.
					if (Library.toDateTime(r["upload_time"]) > Library.toDateTime(r["process_time"]))
					{
						r.RowError = ClientInfo.msg("UIViewInterfaceFile.NotProcessedFile");
					}
					else if (Library.toDateTime(r["upload_time"]).Date != Library.toDateTime(r["process_time"]).Date)
					{
						r.RowError = ClientInfo.msg("UIViewInterfaceFile.DifferentDate");
					}
				}
			}
			// Accepting here keeps the computed name, action and restored ticks from showing as
			// pending edits.
			tableData.AcceptChanges();
		}

		private void setUploadName(DataRow a_row, int a_file_count)
		{
			string name = a_row["upload_name"].ToString();
			// With no stored name, the text falls back to the localized message for UploadKey plus
			// the upload_key; file-based rows then get the file count and the File message in
			// parentheses, such as two files giving the name followed by "(2 " plus that message.
			name = Library.isEmpty(name) ? ClientInfo.msg("UploadKey." + a_row["upload_key"].ToString()) : name;
			a_row["name"] = name + (Library.isEmpty(a_row["upload_type"]) ? string.Empty : " (" + a_file_count + " " + ClientInfo.msg("File") + ")");
		}

		private void setExportName(DataRow a_row, int a_file_count)
		{
			string name = a_row["download_name"].ToString();
			// Same rule as setUploadName, using the download columns and the DownloadKey prefix.
			name = Library.isEmpty(name) ? ClientInfo.msg("DownloadKey." + a_row["download_key"].ToString()) : name;
			a_row["name"] = name + (Library.isEmpty(a_row["download_type"]) ? string.Empty : " (" + a_file_count + " " + ClientInfo.msg("File") + ")");
		}

		private void gsAction_LinkClicked(object sender, lib.ui.events.UIGridCellEventArgs e)
		{
			// Works on the grid's selected row rather than the clicked cell passed in the event
			// arguments.
			DataRow selectedRow = gridData.getSelectedRow();
			if (selectedRow != null && !Library.isEmpty(selectedRow["upload_type"]))
			{
				UIViewInterfaceFileAdd f = new UIViewInterfaceFileAdd();
				f.loadFiles(selectedRow["upload_files"].ToString(), null);
				if (f.ShowDialog(this) == DialogResult.OK)
				{
					// The new file list is written to the row and saved at once through
					// SetUploadFile with only seq and upload_files.
					selectedRow["upload_files"] = f.getFiles();
					setUploadName(selectedRow, f.getFileCount());
					Transaction tx = new Transaction();
					ParameterRow pr = ParameterRow.createParameterRow(selectedRow, "seq, upload_files", true);
					tx.addSqlStatement("UIViewInterfaceFile.SetUploadFile", pr);
					ClientInfo.CurrentDBEngine.executeTransaction(tx);
				}
			}
		}

		private DataTable getExportParam(string a_seq)
		{
			ParameterRow pr = new ParameterRow();
			pr.addParameter("seq", a_seq);
			return ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetExportParams", pr);
		}

		private void gsExportAction_LinkClicked(object sender, lib.ui.events.UIGridCellEventArgs e)
		{
			DataRow selectedRow = gridExport.getSelectedRow();
			if (selectedRow != null && !Library.isEmpty(selectedRow["download_type"]))
			{
				UIViewInterfaceFileAdd f = new UIViewInterfaceFileAdd();
				// Default write name for new files; a download_key of POS gives
				// POS_{yyyyMMdd}.txt.
				f.writeFilePrefix = selectedRow["download_key"] + "_{yyyyMMdd}.txt";
				DataTable parameter = getExportParam(selectedRow["seq"].ToString());
				f.loadFiles(selectedRow["download_files"].ToString(), parameter);
				if (f.ShowDialog(this) == DialogResult.OK)
				{
					selectedRow["download_files"] = f.getFiles();
					setExportName(selectedRow, f.getFileCount());
					Transaction tx = new Transaction();
					ParameterRow pr = ParameterRow.createParameterRow(selectedRow, "seq, download_files", true);
					tx.addSqlStatement("UIViewInterfaceFile.SetExportFile", pr);
					// Parameter rows edited in the dialog are saved in the same transaction as the
					// file list, one UpdateExportParams statement per row.
					parameter = f.getParameters();
					foreach (DataRow row in parameter.Rows)
					{
						pr = ParameterRow.createParameterRow(row, true);
						tx.addSqlStatement("UIViewInterfaceFile.UpdateExportParams", pr);
					}
					ClientInfo.CurrentDBEngine.executeTransaction(tx);
				}
			}
		}

		private void btnExport_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Throws before any server call when no ticked row has files or is query-only.
			this.checkExportItemExist();
			IReportService rs = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			DateTime tradeDate = this.dateTradeDate.Value;
			// The yyyyMMdd text is used both in the server file name and as the a_date script
			// parameter.
			string tradeDateText = tradeDate.ToString("yyyyMMdd");
			foreach (DataRow r in tableExport.Select())
			{
				if (r["export"].ToString() == "Y")
				{
					if (Library.isEmpty(r["download_type"]))
					{
						// Query-only entries with no download_program are skipped without a time
						// stamp.
						if (!Library.isEmpty(r["download_program"]))
						{
							Transaction tx = new Transaction();
							ParameterRow pr = new ParameterRow();
							pr.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
							pr.addParameter("user", ClientInfo.CurrentLogonUser);
							pr.addParameter("tradedate", tradeDate);
							SqlParameterRow spr = new SqlParameterRow();
							spr.addSqlReplaceParameter("download_program", r["download_program"].ToString());
							ClientInfo.CurrentDBEngine.retrieveTable(sqlExport, pr, spr);

							// The export time is stamped in its own transaction only after the
							// export query has returned.
							pr = ParameterRow.createParameterRow(r, "seq", true);
							pr.addParameter("download_time", ClientLib.getServerSysDateTime());
							tx.addSqlStatement("UIViewInterfaceFile.SetExportTime", pr);
							ClientInfo.CurrentDBEngine.executeTransaction(tx);
						}
					}
					else
					{
						DataTable parameter = getExportParam(r["seq"].ToString());
						string[] files = UIViewInterfaceFileAdd.getFiles(r["download_files"].ToString());
						// File-based entries with an empty file list are skipped and keep their
						// old export time.
						if (files.Length > 0)
						{
							string exportType = r["download_type"].ToString();
							// A download_key of POS and a type of csv give POS_ followed by the
							// yyyyMMdd text and .csv, the name the script is expected to produce
							// on the server.
							string writeFile = r["download_key"] + "_" + tradeDateText + "." + exportType;
							if (!Library.isEmpty(r["download_program"]))
							{
								ParameterRow pr = new ParameterRow();
								pr.addParameter("a_date", tradeDateText);
								pr.addParameter("a_export_type", exportType);
								pr.addParameter("a_file", writeFile);
								pr.addParameter("a_download_program", r["download_program"].ToString());
								// The hook sees only the four a_ parameters; the stored param_key
								// and param_value pairs are added after it, and the script name is
								// read back from pr, so the hook can replace it.
								this.beforeExport(pr);
								foreach (DataRow p in parameter.Rows)
								{
									pr.addParameter(p["param_key"].ToString(), p["param_value"].ToString());
								}
								rs.runFoxScript(pr["a_download_program"].ToString(), pr);
								// One server file is fetched and the same bytes are written to
								// each template path, resolved against the trade date rather than
								// today.
								byte[] fileData = rs.downloadFile("interface_file/export", writeFile);
								foreach (string file in files)
								{
									string exportFile = TemplateConvertor.convertTemplate(file, tradeDate);
									Library.writeBinaryFile(exportFile, fileData);
								}
								Transaction tx = new Transaction();
								pr = ParameterRow.createParameterRow(r, "seq", true);
								pr.addParameter("download_time", ClientLib.getServerSysDateTime());
								tx.addSqlStatement("UIViewInterfaceFile.SetExportTime", pr);
								ClientInfo.CurrentDBEngine.executeTransaction(tx);

							}
						}
					}
				}
			}

			refreshExportGrid();
			ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Export"));
		}

		private void runUploadStoredProc(DataRow a_row)
		{
			DataRow r = a_row;
			ParameterRow pr = new ParameterRow();
			pr.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
			pr.addParameter("user", ClientInfo.CurrentLogonUser);
			pr.addParameter("seq", r["seq"].ToString());
			// Always asks the query to ignore errors; rows with sortorder of 0 or less are
			// discarded and the rest are appended to tableProcessError, which this method never
			// clears.
			pr.addParameter("ignore_error", "Y");
			SqlParameterRow spr = new SqlParameterRow();
			spr.addSqlReplaceParameter("table_name", r["upload_program"].ToString());
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable(sqlProcess, pr, spr);
			foreach (DataRow row in dt.Select())
			{
				if (Library.toDecimal(row["sortorder"]) <= 0)
				{
					row.Delete();
				}
			}
			// Commits the deletions so removed rows are gone before the merge instead of being
			// carried over as deleted rows.
			dt.AcceptChanges();
			dt.TableName = tableProcessError.TableName;
			dataSet.Merge(dt);
		}

		/// <summary>
		/// Empty by default; an override may change the script parameters, including
		/// a_upload_program, which is read back before the script runs.
		/// </summary>
		protected virtual void beforeProcess(ParameterRow a_param)
		{

		}

		protected virtual void beforeExport(ParameterRow a_param)
		{

		}

		private void btnProcess_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Throws before clearing the previous errors when nothing ticked can be processed.
			this.checkImportItemExist();
			tableProcessError.Clear();
			// Date part of the server time, used to resolve upload templates the same way Upload
			// resolves them.
			DateTime now = ClientLib.getServerSysDate();
			IReportService rs = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			foreach (DataRow r in tableData.Select())
			{
				// Ticked rows without an upload_program are skipped entirely.
				if (r["import"].ToString() == "Y" && !Library.isEmpty(r["upload_program"]))
				{
					if (Library.isEmpty(r["upload_type"]))
					{
						// Entries with no upload type have no files and run only the query.
						runUploadStoredProc(r);
					}
					else
					{
						string[] files = UIViewInterfaceFileAdd.getFiles(r["upload_files"].ToString());
						foreach (string file in files)
						{
							// Only the bare file name is passed, since Upload stored the file in
							// the server import folder under that name.
							FileInfo f = new FileInfo(TemplateConvertor.convertTemplate(file, now));
							ParameterRow p = new ParameterRow();
							p.addParameter("a_file", f.Name);
							p.addParameter("a_upload_type", r["upload_type"].ToString());
							p.addParameter("a_seq", r["seq"].ToString());
							p.addParameter("a_upload_program", r["upload_program"].ToString());
							this.beforeProcess(p);
							rs.runFoxScript(p["a_upload_program"].ToString(), p);
							// The query runs once per file, so a row with three files runs it
							// three times and can add three sets of result rows.
							runUploadStoredProc(r);
						}
					}
				}
			}
			// Refreshing before raising the event lets handlers see the new process times and log.
			refreshUploadGrid();
			refreshLog();
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if (AfterFileProcessed != null)
				{
					AfterFileProcessed(this, EventArgs.Empty);
				}
			}
			catch (System.Exception exc)
			{
				ClientLib.errHandle(this, exc);
			}
			finally 
			{
				Cursor.Current = Cursors.Default;
			}
			// When result rows remain, the result dialog replaces the completion message.
			if (tableProcessError.Rows.Count > 0)
			{
				UIViewInterfaceFileProcessResult resultForm = new
					UIViewInterfaceFileProcessResult();
				resultForm.ShowDialog(this, tableProcessError);
				return;
			}
			ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Process"));
		}

		private void checkImportItemExist()
		{
			foreach (DataRow r in tableData.Select())
			{
				if (r["import"].ToString() == "Y")
				{
					// Passes as soon as one ticked row has at least one file or is query-only; for
					// example, a single ticked row with an upload type and no files makes it throw
					// NoImportItemError.
					if (UIViewInterfaceFileAdd.getFileCount(r["upload_files"].ToString()) > 0)
					{
						return;
					}
					if (Library.isEmpty(r["upload_type"]))
					{
						return;
					}
				}
			}
			throw new AppException("UIViewInterfaceFile.NoImportItemError");
		}

		private void checkExportItemExist()
		{
			foreach (DataRow r in tableExport.Select())
			{
				if (r["export"].ToString() == "Y")
				{
					// Same rule as checkImportItemExist, applied to the export ticks and download
					// columns.
					if (UIViewInterfaceFileAdd.getFileCount(r["download_files"].ToString()) > 0)
					{
						return;
					}
					if (Library.isEmpty(r["download_type"]))
					{
						return;
					}
				}
			}
			throw new AppException("UIViewInterfaceFile.NoExportItemError");
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			this.checkImportItemExist();
			// Used as a set so that a template shared by several rows is uploaded once.
			IDictionary uploadFiles = new System.Collections.Hashtable();
			DateTime uploadTime = ClientLib.getServerSysDateTime();
			// Full server time is stamped on the rows, while only its date part resolves the file
			// templates.
			DateTime now = uploadTime.Date;
			Transaction timeTx = new Transaction();
			foreach (DataRow r in tableData.Select())
			{
				if (r["import"].ToString() == "Y" && !Library.isEmpty(r["upload_type"]))
				{
					string[] files = UIViewInterfaceFileAdd.getFiles(r["upload_files"].ToString());
					// Ticked rows with no files get no upload time stamp.
					if (files.Length > 0)
					{
						foreach (string file in files)
						{
							uploadFiles[file] = null;
						}
						ParameterRow pr = ParameterRow.createParameterRow(r, "seq", true);
						pr.addParameter("upload_time", uploadTime);
						timeTx.addSqlStatement("UIViewInterfaceFile.SetUploadTime", pr);
					}
				}
			}
			IReportService rs = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			foreach (string file in uploadFiles.Keys)
			{
				string uploadFile = TemplateConvertor.convertTemplate(file, now);
				FileInfo f = new FileInfo(uploadFile);

				// The local file is read whole and stored under its bare name in the server import
				// folder, replacing no other name but its own.
				rs.uploadFile(Library.readBinaryFile(uploadFile), "interface_file/import", f.Name);
			}
			// The upload times are committed only after every file has been read and uploaded; a
			// failure on any file leaves all stamps unchanged.
			ClientInfo.CurrentDBEngine.executeTransaction(timeTx);
			refreshUploadGrid();
			ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Upload"));
		}

		/// <summary>
		/// Uploads a local file to the server import folder and runs the named script with the
		/// caller's parameters plus a_file set to the bare file name, returning the script's
		/// result.
		/// </summary>
		public static string runFoxUploadFile(IWin32Window a_window, string a_file, string a_fox_script, ParameterRow a_fox_param)
		{
			IReportService rs = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			FileInfo f = new FileInfo(a_file);
			rs.uploadFile(Library.readBinaryFile(a_file), "interface_file/import", f.Name);
			ParameterRow p = new ParameterRow();
			p.addParameter(a_fox_param);
			p.addParameter("a_file", f.Name);
			return rs.runFoxScript(a_fox_script, p);
		}

		/// <summary>
		/// Returns true when no query key is given; otherwise runs it with site, user, a null seq
		/// and the ignore flag, then sorts the result rows by sortorder.
		/// </summary>
		public static bool uploadProcessFile(IWin32Window a_window, string a_file, string a_fox_script, ParameterRow a_fox_param, string a_sql_key, ParameterRow a_sql_param, bool a_ignore_error)
		{
			runFoxUploadFile(a_window, a_file, a_fox_script, a_fox_param);
			if (!Library.isEmpty(a_sql_key))
			{
				ParameterRow pr = new ParameterRow();
				pr.addParameter(a_sql_param);
				pr.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
				pr.addParameter("user", ClientInfo.CurrentLogonUser);
				pr.addNullParameter("seq");
				pr.addParameter("ignore_error", a_ignore_error ? "Y" : "N");
				DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable(a_sql_key, pr);
				StringBuilder msg = new StringBuilder();
				foreach (DataRow row in dt.Select())
				{
					// Rows with sortorder 0 contribute their error_msg to a newline-joined message
					// and, like negative rows, are removed; positive rows remain.
					if (Library.toDecimal(row["sortorder"]) <= 0)
					{
						if (Library.toDecimal(row["sortorder"]) == 0)
						{
							Library.joinString(msg, Environment.NewLine, new string[] { row["error_msg"].ToString() });
						}
						row.Delete();
					}
				}
				dt.AcceptChanges();
				// With sortorder values 0, 0, -1 and 2, two messages are gathered but the row with
				// 2 remains, so the dialog is shown, false is returned and the message is never
				// displayed.
				if (dt.Select().Length > 0)
				{
					UIViewInterfaceFileProcessResult resultForm = new
						UIViewInterfaceFileProcessResult();
					resultForm.ignoreError = a_ignore_error;
					resultForm.ShowDialog(a_window, dt);
					return false;
				}
				if (msg.Length > 0)
				{
					ClientLib.showMessage(a_window, msg.ToString());
				}
			}
			return true;
		}

		private void cbImportAll_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				foreach (DataRow r in tableData.Select())
				{
					// Applies the box's state to every row, and accepting the changes keeps the
					// ticks from showing as pending edits.
					r["import"] = cbImportAll.Checked ? "Y" : "N";
				}
				tableData.AcceptChanges();
			}
			catch (System.Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
		}

		private void cbExportAll_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Same as cbImportAll_CheckedChanged for the export ticks; it also runs when
				// refreshExportGrid changes the box.
				foreach (DataRow r in tableExport.Select())
				{
					r["export"] = cbExportAll.Checked ? "Y" : "N";
				}
				tableExport.AcceptChanges();
			}
			catch (System.Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
		}


	}
}
