/*
 * Lets a user pick a local file, send it to the server, run an import script on it, and then run a
 * processing query whose result rows fill an error grid. setUploadInfo must be called first with a
 * row holding upload_name, upload_key, upload_type, upload_program, seq and filename_mask, because
 * uploadFile and processFile both read that row and throw while it is null. Upload and process are
 * separate button actions. Each one clears the shared dataSet at its start, and the grid shows the
 * single tableError table inside that dataSet. isProcessed becomes true once a processing run
 * completes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using lib.exception;
using lib.convert;
using lib.info;
using lib.data;
using lib.ui.control;
using lib.ui.template;
using lib.ui.form;
using lib.service;
using lib.util;

namespace lib.ui.appform
{
	public class UIViewInterfaceFileUploadProcess : UIFunctionFormView
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UIGrid uiGrid1;
		private DataSet dataSet;
		private DataTable tableError;
		private DataColumn dataColumn1;
		private lib.ui.control.UIGridColumnStyle gsMsg;
		private lib.ui.control.UICheckBox checkIgnoreError;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UIButton btnClose;
		private lib.ui.control.UILabel lblFileType;
		private lib.ui.control.UITextBox txtFile;
		private lib.ui.control.UIButton btnUpload;
		private lib.ui.control.UIButton btnProcess;
		private lib.ui.control.UIButton btnBrowse;
		private IContainer components;

		/// <summary>
		/// Set true only at the end of processFile and never reset here, so it stays true after the
		/// first completed processing run.
		/// </summary>
		public bool isProcessed = false;
        /// <summary>
        /// Holds the row passed to setUploadInfo and stays null until that call.
        /// </summary>
        private DataRow uploadInfo = null;

		public UIViewInterfaceFileUploadProcess()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout uiGrid1_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.txtFile = new lib.ui.control.UITextBox();
			this.btnBrowse = new lib.ui.control.UIButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnUpload = new lib.ui.control.UIButton();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.btnProcess = new lib.ui.control.UIButton();
			this.uiGrid1 = new lib.ui.control.UIGrid();
			this.tableError = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.gsMsg = new lib.ui.control.UIGridColumnStyle(this.components);
			this.dataSet = new System.Data.DataSet();
			this.checkIgnoreError = new lib.ui.control.UICheckBox();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.btnClose = new lib.ui.control.UIButton();
			this.lblFileType = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(8, 64);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(360, 20);
			this.txtFile.TabIndex = 1;
			this.txtFile.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.imageSize = new System.Drawing.Size(24, 24);
			this.btnBrowse.Location = new System.Drawing.Point(372, 64);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 23);
			this.btnBrowse.TabIndex = 5;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// openFileDialog
			// 
			// 
			// btnUpload
			// 
			this.btnUpload.imageSize = new System.Drawing.Size(24, 24);
			this.btnUpload.Location = new System.Drawing.Point(396, 64);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(80, 23);
			this.btnUpload.TabIndex = 9;
			this.btnUpload.Text = "=Btn.Upload";
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// uiLabel1
			// 
			this.uiLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.uiLabel1.Location = new System.Drawing.Point(12, 40);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(468, 23);
			this.uiLabel1.TabIndex = 10;
			this.uiLabel1.Text = "=UIViewInterfaceFileUploadProcess.Step1";
			this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnProcess
			// 
			this.btnProcess.imageSize = new System.Drawing.Size(24, 24);
			this.btnProcess.Location = new System.Drawing.Point(12, 128);
			this.btnProcess.Name = "btnProcess";
			this.btnProcess.Size = new System.Drawing.Size(76, 23);
			this.btnProcess.TabIndex = 14;
			this.btnProcess.Text = "=Btn.Process";
			this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
			// 
			// uiGrid1
			// 
			this.uiGrid1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.uiGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.uiGrid1.DataSource = this.tableError;
			uiGrid1_DesignTimeLayout.LayoutString = @"<GridEXLayoutData><RootTable><Caption>err_msg</Caption><Columns Collection=""true""><Column0 ID=""error_msg""><Caption>error_msg</Caption><DataMember>error_msg</DataMember><Key>error_msg</Key><Position>0</Position></Column0></Columns><GroupCondition ID="""" /><Key>err_msg</Key></RootTable><FormatStyles Collection=""true""><Style0 ID=""error_row""><ForeColor>Red</ForeColor><Key>error_row</Key></Style0></FormatStyles></GridEXLayoutData>";
			this.uiGrid1.DesignTimeLayout = uiGrid1_DesignTimeLayout;
			this.uiGrid1.gridAttribute.allowAddNew = false;
			this.uiGrid1.gridAttribute.allowDelete = false;
			this.uiGrid1.gridAttribute.allowEdit = false;
			this.uiGrid1.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.uiGrid1.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																									   this.gsMsg});
			this.uiGrid1.Location = new System.Drawing.Point(8, 160);
			this.uiGrid1.Name = "uiGrid1";
			this.uiGrid1.Size = new System.Drawing.Size(472, 128);
			this.uiGrid1.TabIndex = 21;
			// 
			// tableError
			// 
			this.tableError.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.dataColumn1});
			this.tableError.TableName = "err_msg";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "error_msg";
			// 
			// gsMsg
			// 
			this.gsMsg.headerText = "=Status";
			this.gsMsg.key = "error_msg";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableError});
			// 
			// checkIgnoreError
			// 
			this.checkIgnoreError.dataType = lib.info.DataType.CHAR;
			this.checkIgnoreError.Location = new System.Drawing.Point(92, 128);
			this.checkIgnoreError.Name = "checkIgnoreError";
			this.checkIgnoreError.Size = new System.Drawing.Size(388, 24);
			this.checkIgnoreError.TabIndex = 22;
			this.checkIgnoreError.Text = "=UIViewInterfaceFileUploadProcess.IgnErr";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.uiLabel2.Location = new System.Drawing.Point(12, 104);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(468, 23);
			this.uiLabel2.TabIndex = 23;
			this.uiLabel2.Text = "=UIViewInterfaceFileUploadProcess.Step2";
			this.uiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnClose.imageSize = new System.Drawing.Size(24, 24);
			this.btnClose.Location = new System.Drawing.Point(204, 292);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(76, 23);
			this.btnClose.TabIndex = 24;
			this.btnClose.Text = "=Btn.Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblFileType
			// 
			this.lblFileType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.lblFileType.ForeColor = System.Drawing.Color.Blue;
			this.lblFileType.Location = new System.Drawing.Point(12, 8);
			this.lblFileType.Name = "lblFileType";
			this.lblFileType.Size = new System.Drawing.Size(468, 23);
			this.lblFileType.TabIndex = 25;
			this.lblFileType.Text = "File Type";
			this.lblFileType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UIViewInterfaceFileUploadProcess
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblFileType,
																		  this.btnClose,
																		  this.uiLabel2,
																		  this.uiGrid1,
																		  this.btnProcess,
																		  this.uiLabel1,
																		  this.btnUpload,
																		  this.btnBrowse,
																		  this.txtFile,
																		  this.checkIgnoreError});
			this.Name = "ViewInterfaceFileUploadProcess";
			this.Size = new System.Drawing.Size(488, 328);
			this.Load += new System.EventHandler(this.UIViewInterfaceFileUploadProcess_Load);
			((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region open file

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            openFile( txtFile);
        }

        private void openFile(System.Windows.Forms.TextBox a_text)
        {
            // The dialog is owned by the form found through ClientLib.findForm. The text box
            // changes only on OK, so cancelling keeps the previous path.
            if (openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK)
            {
                a_text.Text = openFileDialog.FileName;
            }
        }
        #endregion

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        #region upload file
        private void uploadFile(System.Windows.Forms.TextBox a_text)
        {
            // An empty path, or a path to a file that does not exist, goes to the else branch and
            // throws Error.NoFile.
            if (!Library.isEmpty(a_text.Text) && System.IO.File.Exists(a_text.Text))
            {
                string l_file_name = new System.IO.FileInfo(a_text.Text).Name;
                // TemplateConvertor expands the filename_mask template against the server system
                // date. The file name must start with the expanded text; for example, a mask that
                // expands to "ABC" against a file named "XYZ.txt" triggers the confirmation below.
                string l_mask = TemplateConvertor.convertTemplate(uploadInfo["filename_mask"].ToString(), ClientLib.getServerSysDate());
                // An empty expanded mask skips the name check entirely. On a mismatch, No is the
                // default button, and any answer other than Yes returns without uploading.
                if (!Library.isEmpty(l_mask) && !l_file_name.StartsWith(l_mask))
                {
                    if (ClientLib.showConfirm(this, ClientInfo.msg("UIViewInterfaceFileUploadProcess.DifFile", l_mask),
                        MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2) !=DialogResult.Yes) return;

                }
                string l_upload_key = uploadInfo["upload_key"].ToString();
                string l_upload_type = uploadInfo["upload_type"].ToString();
                string l_program_id = uploadInfo["upload_program"].ToString();
                string l_seq = uploadInfo["seq"].ToString();

                // Clearing the dataSet empties the grid before the new run. DoEvents lets the grid
                // repaint before the long server calls begin.
                dataSet.Clear();
                Application.DoEvents();
                System.Windows.Forms.Cursor.Current =System.Windows.Forms.Cursors.WaitCursor;

                //upload file
                IReportService l_service = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
                // Only the bare file name, without its directory, is sent with the bytes to
                // interface_file/import. The script below receives that same name as a_file.
                l_service.uploadFile(Library.readBinaryFile( a_text.Text),"interface_file/import",l_file_name);

                ParameterRow l_para = new ParameterRow();
                l_para.addParameter("a_file",l_file_name);
                l_para.addParameter("a_upload_type",l_upload_type);
                l_para.addParameter("a_seq",l_seq);
                // upload_program serves here as the script id, and below as the table name
                // substituted into the count query.
                l_service.runFoxScript(l_program_id, l_para);

                //retrieve number of records uploaded
                SqlParameterRow l_sql_para = new SqlParameterRow();
                l_sql_para.addSqlReplaceParameter("table_name",uploadInfo["upload_program"].ToString());
                DataTable l_table;
                l_table = ClientInfo.CurrentDBEngine.retrieveTable( "UIViewInterfaceFileUploadProcess.GetUploadCount",null, l_sql_para);
                // Both a result with no rows and a cnt of 0 throw Msg.RecUploaded with "0", so the
                // user is told that zero records were uploaded instead of seeing a success
                // message.
                if (l_table.Rows.Count > 0)
                {
                    int l_cnt = Library.toInt(l_table.Rows[0]["cnt"]);
                    if (l_cnt > 0)
                    {
                        ClientLib.showMessage(this,l_file_name + " : " + ClientInfo.msg("Msg.RecUploaded",l_cnt.ToString()));
                    }
                    else
                    {
                        throw new AppException("Msg.RecUploaded","0");
                    };
                }
                else
                {
                    throw new AppException("Msg.RecUploaded","0");
                }
        } 
            else
            {
                throw new AppException("Error.NoFile");
            }
                }

        private void btnUpload_Click(object sender, System.EventArgs e)
        {
            uploadFile(txtFile);
        }
        #endregion

        #region process
        /// <summary>
        /// Runs the processing query for this upload's seq and loads its result rows into the grid,
        /// marking the failing rows as errors.
        /// </summary>
        private void processFile()
        {
            DataTable l_table;
            ParameterRow l_para;
            // Only uploads that have an upload_type are checked for an earlier processing run of
            // the same seq. Any other upload goes straight to processing.
            if (!Library.isEmpty(uploadInfo["upload_type"]))
            {
                l_para = new ParameterRow();
                l_para.addParameter("seq",uploadInfo["seq"].ToString());
                l_table = ClientInfo.CurrentDBEngine.retrieveTable( "UIViewInterfaceFileUploadProcess.CheckProcessed", l_para);
                if (l_table.Rows.Count > 0)
                {
                    // Only an explicit No stops the run. When CheckProcessed returns no rows, no
                    // question is asked.
                    if (ClientLib.showConfirm( this, ClientInfo.msg( "UIViewInterfaceFileUploadProcess.Reproc"),
                        MessageBoxButtons.YesNo) == DialogResult.No )return;
                }

            }
            dataSet.Clear();
            Application.DoEvents();
            System.Windows.Forms.Cursor.Current =System.Windows.Forms.Cursors.WaitCursor;

            l_para = new ParameterRow();
            l_para.addParameter("site",AppInfo.CurrentSecuritySession.site_id);
            l_para.addParameter("user",ClientInfo.CurrentLogonUser);
            l_para.addParameter("seq",uploadInfo["seq"].ToString());
            // The checkbox is sent as "Y" or "N".
            l_para.addParameter("ignore_error",checkIgnoreError.Checked?"Y":"N");
            debugOut(l_para.toDataString());
            SqlParameterRow l_sql_para = new SqlParameterRow();
            l_sql_para.addSqlReplaceParameter("table_name",uploadInfo["upload_program"].ToString());

            // The same upload_program value is substituted as table_name into the PNSUpload query
            // that the upload count also uses.
            l_table = ClientInfo.CurrentDBEngine.retrieveTable( "UIViewInterfaceFile.PNSUpload", l_para, l_sql_para);

            foreach (DataRow l_row in l_table.Rows)
            {
                // A row with a negative sortorder gets its error_msg set as RowError, so the grid
                // flags it as an error row. All other rows stay plain status rows.
                if (Library.toDecimal(l_row["sortorder"]) < 0 )
                {
                    l_row.RowError = l_row["error_msg"].ToString();
                }
            }
            // Giving the result the name of tableError makes Merge put its rows into the table
            // bound to the grid, instead of adding a second table.
            l_table.TableName = tableError.TableName;
            dataSet.Merge(l_table);
            isProcessed = true;
        }

        private void btnProcess_Click(object sender, System.EventArgs e)
        {
            processFile();
        }
        #endregion

        private void UIViewInterfaceFileUploadProcess_Load(object sender, System.EventArgs e)
        {

        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes a modally shown host form. OK is returned whether or not
            // processing ran, so only isProcessed tells the two cases apart.
            FindForm().DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Keeps the row for later upload and process calls, and sets the heading. When upload_name
        /// is empty, the display name comes from the message key "UploadKey." plus upload_key; for
        /// example, key X looks up UploadKey.X.
        /// </summary>
        public void setUploadInfo(DataRow a_info)
        {
            uploadInfo = a_info;
            string l_upload_file_type = uploadInfo["upload_name"].ToString();
            if (Library.isEmpty(l_upload_file_type))
            {
                l_upload_file_type = ClientInfo.msg("UploadKey." + uploadInfo["upload_key"].ToString());
            }
            lblFileType.Text = ClientInfo.msg("UIViewInterfaceFileUpload.FileType") + " : " + l_upload_file_type;
        }
    }
}
