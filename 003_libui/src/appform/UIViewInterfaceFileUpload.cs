/*
 * A WinForms view that lists interface upload slots with their status, opens a dialog to upload
 * and process a chosen slot, and exports trade or cash movement files for a picked date.
 * initializeUI takes today's date from the server, puts it in the date picker and calls
 * refreshGrid. refreshGrid fills both grids by merging query results into the one shared DataSet,
 * matching tables by name. The log query is filtered by today, so today must be set before
 * refreshGrid runs. Each export looks up its file type and script by key, runs the script on the
 * report service, then downloads the produced file to the path the user picked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data;

using lib.client;
using lib.info;
using lib.ui.control;
using lib.ui.events;
using lib.util;
using lib.info;
using lib.service;
using lib.data;

namespace lib.ui.appform
{
    public class UIViewInterfaceFileUpload : lib.ui.form.UIFunctionFormView
    {
        /// <summary>
        /// Raised only when the process dialog reports isProcessed; any exception from a handler is
        /// caught and passed to ClientLib.errHandle.
        /// </summary>
        public event EventHandler AfterFileProcessed;
        private UIGrid gridData;
        private DataSet dataSet;
        private DataTable tableData;
        private DataColumn dataColumn1;
        private DataColumn dataColumn2;
        private DataColumn dataColumn3;
        private DataColumn dataColumn4;
        private UIGridColumnStyle gsAction;
        private UIGridColumnStyle gsName;
        private UIGridColumnStyle gsUploadTime;
        private UIGridColumnStyle gsProcessTime;
        private UIGroupBox grpImport;
        private UILabel uiLabel1;
        private UIGroupBox grpExport;
        private SaveFileDialog saveFileDialog;
        private UIButton btnExportTrade;
        private UIButton btnExportCashMove;
        private UIDateTimePicker dateTradeDate;
        /// <summary>
        /// Server date set in initializeUI and used as the log query's "today" parameter; it holds
        /// the default DateTime until initializeUI runs.
        /// </summary>
        private DateTime today;
        private UIGroupBox grpLog;
        private DataTable tableLog;
        private DataColumn dataColumn5;
        private DataColumn dataColumn6;
        private DataColumn dataColumn7;
        private UIGrid gridLog;
        private UIGridColumnStyle gsLogTime;
        private UIGridColumnStyle gsLogUser;
        private UIGridColumnStyle gsLogRemark;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public UIViewInterfaceFileUpload()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
            Janus.Windows.GridEX.GridEXLayout gridLog_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.gridData = new lib.ui.control.UIGrid();
            this.tableData = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.gsAction = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsUploadTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsProcessTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataSet = new System.Data.DataSet();
            this.tableLog = new System.Data.DataTable();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.grpImport = new lib.ui.control.UIGroupBox();
            this.grpExport = new lib.ui.control.UIGroupBox();
            this.btnExportCashMove = new lib.ui.control.UIButton();
            this.btnExportTrade = new lib.ui.control.UIButton();
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.dateTradeDate = new lib.ui.control.UIDateTimePicker();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.grpLog = new lib.ui.control.UIGroupBox();
            this.gridLog = new lib.ui.control.UIGrid();
            this.gsLogTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogUser = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogRemark = new lib.ui.control.UIGridColumnStyle(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).BeginInit();
            this.grpImport.SuspendLayout();
            this.grpExport.SuspendLayout();
            this.grpLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.AutomaticSort = false;
            this.gridData.DataSource = this.tableData;
            gridData_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>data</Caption><Columns Collection=\"true\"><Co" +
                "lumn0 ID=\"action\"><Caption>action</Caption><DataMember>action</DataMember><Key>a" +
                "ction</Key><Position>0</Position><Width>63</Width></Column0><Column1 ID=\"name\"><" +
                "Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>1</Po" +
                "sition><Width>192</Width></Column1><Column2 ID=\"upload_time\"><Caption>upload_tim" +
                "e</Caption><DataMember>upload_time</DataMember><DefaultGroupFormatString>d</Defau" +
                "ltGroupFormatString><EditType>CalendarCombo</EditType><FormatString>d</FormatStrin" +
                "g><Key>upload_time</Key><Position>2</Position><Width>141</Width></Column2><Column" +
                "3 ID=\"process_time\"><Caption>process_time</Caption><DataMember>process_time</Data" +
                "Member><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>CalendarCom" +
                "bo</EditType><FormatString>d</FormatString><Key>process_time</Key><Position>3</Pos" +
                "ition><Width>143</Width></Column3></Columns><GroupCondition ID=\"\" /><Key>data</Ke" +
                "y></RootTable></GridEXLayoutData>";
            this.gridData.DesignTimeLayout = gridData_DesignTimeLayout;
            this.gridData.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.gridData.gridAttribute.allowAddNew = false;
            this.gridData.gridAttribute.allowDelete = false;
            this.gridData.gridAttribute.allowEdit = false;
            this.gridData.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
            this.gridData.gridAttribute.columnStyles.AddRange(new UIGridColumnStyle[] {
            this.gsAction,
            this.gsName,
            this.gsUploadTime,
            this.gsProcessTime});
            this.gridData.Hierarchical = true;
            this.gridData.Location = new System.Drawing.Point(8, 20);
            this.gridData.Name = "gridData";
            this.gridData.Size = new System.Drawing.Size(588, 148);
            this.gridData.TabIndex = 21;
            // 
            // tableData
            // 
            this.tableData.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4});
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
            // gsAction
            // 
            this.gsAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
            this.gsAction.headerText = "";
            this.gsAction.key = "action";
            this.gsAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsAction_LinkClicked);
            // 
            // gsName
            // 
            this.gsName.headerText = "=UIViewInterfaceFileUpload.FileType";
            this.gsName.key = "name";
            // 
            // gsUploadTime
            // 
            this.gsUploadTime.dataType = lib.info.DataType.DateTime;
            this.gsUploadTime.formatString = "G";
            this.gsUploadTime.headerText = "=UIViewInterfaceFileUpload.UploadTime";
            this.gsUploadTime.key = "upload_time";
            // 
            // gsProcessTime
            // 
            this.gsProcessTime.dataType = lib.info.DataType.DateTime;
            this.gsProcessTime.formatString = "G";
            this.gsProcessTime.headerText = "=UIViewInterfaceFileUpload.ProcessTime";
            this.gsProcessTime.key = "process_time";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableData,
            this.tableLog});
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
            // grpImport
            // 
            this.grpImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpImport.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.gridData});
            this.grpImport.Location = new System.Drawing.Point(8, 8);
            this.grpImport.Name = "grpImport";
            this.grpImport.Size = new System.Drawing.Size(604, 176);
            this.grpImport.TabIndex = 22;
            this.grpImport.TabStop = false;
            this.grpImport.Text = "=Btn.Import";
            // 
            // grpExport
            // 
            this.grpExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpExport.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnExportCashMove,
            this.btnExportTrade,
            this.uiLabel1,
            this.dateTradeDate});
            this.grpExport.Location = new System.Drawing.Point(8, 188);
            this.grpExport.Name = "grpExport";
            this.grpExport.Size = new System.Drawing.Size(604, 56);
            this.grpExport.TabIndex = 23;
            this.grpExport.TabStop = false;
            this.grpExport.Text = "=Btn.Export";
            // 
            // btnExportCashMove
            // 
            this.btnExportCashMove.imageSize = new System.Drawing.Size(24, 24);
            this.btnExportCashMove.Location = new System.Drawing.Point(336, 20);
            this.btnExportCashMove.Name = "btnExportCashMove";
            this.btnExportCashMove.Size = new System.Drawing.Size(204, 28);
            this.btnExportCashMove.TabIndex = 3;
            this.btnExportCashMove.Text = "=UIViewInterfaceFileUpload.ExportCashMove";
            this.btnExportCashMove.Click += new System.EventHandler(this.btnExportCashMove_Click);
            // 
            // btnExportTrade
            // 
            this.btnExportTrade.imageSize = new System.Drawing.Size(24, 24);
            this.btnExportTrade.Location = new System.Drawing.Point(184, 20);
            this.btnExportTrade.Name = "btnExportTrade";
            this.btnExportTrade.Size = new System.Drawing.Size(148, 28);
            this.btnExportTrade.TabIndex = 2;
            this.btnExportTrade.Text = "=UIViewInterfaceFileUpload.ExportTrade";
            this.btnExportTrade.Click += new System.EventHandler(this.btnExportTrade_Click);
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(12, 24);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(56, 23);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "=Date";
            // 
            // dateTradeDate
            // 
            this.dateTradeDate.BindableValue = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
            this.dateTradeDate.DropDownCalendar.Size = new System.Drawing.Size(2, 37);
            this.dateTradeDate.DropDownCalendar.TabIndex = 0;
            this.dateTradeDate.Location = new System.Drawing.Point(72, 24);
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
            this.grpLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpLog.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.gridLog});
            this.grpLog.Location = new System.Drawing.Point(8, 248);
            this.grpLog.Name = "grpLog";
            this.grpLog.Size = new System.Drawing.Size(604, 216);
            this.grpLog.TabIndex = 24;
            this.grpLog.TabStop = false;
            this.grpLog.Text = "=Log";
            // 
            // gridLog
            // 
            this.gridLog.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLog.DataSource = this.tableLog;
            gridLog_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>log</Caption><Columns Collection=\"true\"><Co" +
                "lumn0 ID=\"sys_updtime\"><Caption>sys_updtime</Caption><DataMember>sys_updtime</Da" +
                "taMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>Calendar" +
                "Combo</EditType><FormatString>d</FormatString><Key>sys_updtime</Key><Position>0</" +
                "Position><Width>140</Width></Column0><Column1 ID=\"sys_user\"><Caption>sys_user</C" +
                "aption><DataMember>sys_user</DataMember><Key>sys_user</Key><Position>1</Position>" +
                "<Width>73</Width></Column1><Column2 ID=\"remark\"><DataMember>remark</DataMember><" +
                "Key>remark</Key><Position>2</Position><Width>349</Width></Column2></Columns><Group" +
                "Condition ID=\"\" /><Key>log</Key></RootTable></GridEXLayoutData>";
            this.gridLog.DesignTimeLayout = gridLog_DesignTimeLayout;
            this.gridLog.gridAttribute.allowAddNew = false;
            this.gridLog.gridAttribute.allowDelete = false;
            this.gridLog.gridAttribute.allowEdit = false;
            this.gridLog.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
            this.gridLog.gridAttribute.columnStyles.AddRange(new UIGridColumnStyle[] {
            this.gsLogTime,
            this.gsLogUser,
            this.gsLogRemark});
            this.gridLog.Location = new System.Drawing.Point(8, 20);
            this.gridLog.Name = "gridLog";
            this.gridLog.Size = new System.Drawing.Size(588, 188);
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
            // UIViewInterfaceFileUpload
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.grpLog,
            this.grpExport,
            this.grpImport});
            this.Name = "ViewInterfaceFileUpload";
            this.Size = new System.Drawing.Size(620, 472);
            this.Load += new System.EventHandler(this.UIViewInterfaceFileUpload_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).EndInit();
            this.grpImport.ResumeLayout(false);
            this.grpExport.ResumeLayout(false);
            this.grpLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void debugOut(object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this, a_msg, a_param);
        }

        public override void initializeUI()
        {
            base.initializeUI();
            // Read from the server, so the log filter and the default export date follow the
            // server's date rather than the workstation clock.
            this.today = ClientLib.getServerSysDate();
            this.dateTradeDate.Value = today;
            this.refreshGrid();
        }

        private void UIViewInterfaceFileUpload_Load(object sender, System.EventArgs e)
        {

        }

        private void refreshGrid()
        {
            ParameterRow param;
            
            //Information
            DataTable result = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetStatus", null);

            // Merge matches tables by name, so renaming the result to "data" makes its rows land
            // in tableData instead of becoming a new table. Under Merge's default schema handling,
            // extra query columns such as upload_name, upload_key and upload_type are added to
            // tableData, which the loop below reads.
            result.TableName = this.tableData.TableName;
            // Without this, each refresh would append to the old rows, because Merge has no
            // primary key to match them on.
            this.tableData.Clear();
            this.dataSet.Merge(result);

            foreach (DataRow row in this.tableData.Rows)
            {
                string name = row["upload_name"].ToString();
                // When upload_name is empty, the shown name is a message lookup on the key; for
                // example, upload_key "trade" looks up "UploadKey.trade".
                name = lib.util.Library.isEmpty(name) ? ClientInfo.msg("UploadKey." + row["upload_key"].ToString()) : name;  
                row["name"] = name;
                row["action"] = ClientInfo.msg("Btn.Upload");                                                 
                
                // Status checks apply only to rows with an upload_type; other rows never get a
                // RowError.
                if (!lib.util.Library.isEmpty(row["upload_type"]))
                {
                    // Upload at 10:00 and processing at 09:00 on the same day gives
                    // NotProcessFile. Upload one day and processing the next day gives
                    // DifferentDate. Processing later on the same day gives no error.
                    if (lib.util.Library.toDateTime(row["upload_time"]) > lib.util.Library.toDateTime(row["process_time"]))
                    {
                        row.RowError = ClientInfo.msg("UIViewInterfaceFileUpload.NotProcessFile");
                    }
                    else if (lib.util.Library.toDateTime(row["upload_time"]).Date != lib.util.Library.toDateTime(row["process_time"]).Date)
                    {
                        row.RowError = ClientInfo.msg("UIViewInterfaceFileUpload.DifferentDate");
                    }
                }
            }//for each

            //Log
            param = new ParameterRow();
            param.addParameter("today", this.today);
            result = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetLog", param);

            result.TableName = this.tableLog.TableName;
            foreach (DataRow row in result.Rows)
            {
                // A null success_cnt is skipped; only an explicit zero count is flagged.
                if ((!row.IsNull("success_cnt")) && lib.util.Library.toInt(row["success_cnt"]) == 0)
                {
                    row.RowError = ClientInfo.msg("Msg.RecUploaded", "0");
                }                    
            }//for each
            // Commits the result before merging, so it brings no pending row states into the
            // DataSet.
            result.AcceptChanges();

            this.tableLog.Clear();
            this.dataSet.Merge(result);
            // Commits the name and action values written above along with the merged rows, so the
            // DataSet holds no pending changes.
            this.dataSet.AcceptChanges();

        }

        private void gsAction_LinkClicked(object sender, UIGridCellEventArgs e)
        {
            // Acts on the grid's selected row rather than the row in the event args; with no
            // selection, nothing happens, not even a refresh.
            DataRow row = this.gridData.getSelectedRow();
            if (row != null)
            {
                UIViewInterfaceFileUploadProcess form = new UIViewInterfaceFileUploadProcess();
                form.setUploadInfo(row);
                form.ShowDialog(this);
                // Called after the modal dialog returns; isProcessed is still read from the form
                // afterwards.
                form.closeForm();

                if (form.isProcessed)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        if (this.AfterFileProcessed != null)
                        {
                            this.AfterFileProcessed(this, EventArgs.Empty);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        ClientLib.errHandle(this, ex);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                
                // Refreshes whether or not a file was processed, so times and the log reflect
                // anything the dialog changed.
                this.refreshGrid();
            }
        }

        /// <summary>
        /// Returns the first matching configuration row and throws if the key has no row. The
        /// callers do not catch the exception.
        /// </summary>
        private DataRow getDownloadInfo(string a_download_key)
        {
            ParameterRow param = new ParameterRow();
            param.addParameter("download_key", a_download_key);

            DataTable result = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetDownloadInfo", param);
            if (result.Rows.Count == 0)
            {
                throw new Exception("Download Key Not Found : " + a_download_key);
            }

            return result.Rows[0];
        }

        private void btnExportTrade_Click(object sender, System.EventArgs e)
        {
            string downloadKey = "trade";
            string fileName = "trade_export";

            // The date becomes eight digits, year then month then day. It goes into the suggested
            // local name, the server file name and the script's a_date parameter.
            string date = this.dateTradeDate.Value.ToString("yyyyMMdd");
            // The suggested name is site_id, then fileName, then the date, with no extension. The
            // dialog's DefaultExt adds ".txt" if the user types none.
            this.saveFileDialog.FileName = AppInfo.CurrentSecuritySession.site_id + "_" + fileName + "_" + date;

            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                DataRow info = this.getDownloadInfo(downloadKey);
                string downloadType = info["download_type"].ToString();
                string scriptName = info["download_program"].ToString();                
                // The server file's extension comes from download_type, not from the local name. A
                // download_type of "csv" gives "trade_export_<date>.csv" even if the user saves as
                // .txt.
                string serverFileName = fileName + "_" + date + "." + downloadType;

                //Produce file and download
                IReportService service = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);

                ParameterRow param = new ParameterRow();
                param.addParameter("a_export_type", downloadType);
                param.addParameter("a_date", date);
                param.addParameter("a_file", serverFileName);
                // The script receives the server file name. downloadFile below then reads that
                // same name from "interface_file/export", so both calls must agree on it.
                service.runFoxScript(scriptName, param);

                // Whatever downloadFile returns is written as raw bytes to the path chosen in the
                // dialog.
                lib.util.Library.writeBinaryFile(this.saveFileDialog.FileName, service.downloadFile("interface_file/export", serverFileName));
                ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", this.btnExportTrade.Text)); 
            }

        }

        /// <summary>
        /// Follows the same lookup, run, download and save steps as btnExportTrade_Click, using the
        /// "cash_move" key and a cash_move_export file name.
        /// </summary>
        private void btnExportCashMove_Click(object sender, System.EventArgs e)
        {
            string downloadKey = "cash_move";
            string fileName = "cash_move_export";

            string date = this.dateTradeDate.Value.ToString("yyyyMMdd");
            this.saveFileDialog.FileName = AppInfo.CurrentSecuritySession.site_id + "_" + fileName + "_" + date;

            if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                DataRow info = this.getDownloadInfo(downloadKey);
                string downloadType = info["download_type"].ToString();
                string scriptName = info["download_program"].ToString();                
                string serverFileName = fileName + "_" + date + "." + downloadType;

                //Produce file and download
                IReportService service = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
                
                ParameterRow param = new ParameterRow();
                param.addParameter("a_export_type", downloadType);
                param.addParameter("a_date", date);
                param.addParameter("a_file", serverFileName);
                service.runFoxScript(scriptName, param);

                lib.util.Library.writeBinaryFile(this.saveFileDialog.FileName, service.downloadFile("interface_file/export", serverFileName));
                ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", this.btnExportCashMove.Text)); 
            }
        }
        
    }
}
