/*
 * Collects a list of file paths and a name/value parameter table for the hosting form to read
 * back. A path is typed into txtFile, or picked with an open or save dialog, and Add appends it as
 * a row of the "files" table shown in gridFile. Delete and Delete All remove rows, and OK or
 * Cancel set the host form's DialogResult. Callers fill the view with loadFiles and read it back
 * with getFiles (XML) and getParameters (a copy). The static getFiles and getFileCount parse the
 * same XML without a view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using lib.ui.control;
using lib.util;
using lib.convert;
using lib.info;

namespace lib.ui.appform
{
	/// <summary>
	/// This is a base interface add view.
	/// To use it, just setup the accepted file extensions and initial directory.
	/// </summary>
	public class UIViewInterfaceFileAdd : lib.ui.control.UIView
	{
		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableFiles;
		private System.Data.DataColumn dataColumn1;
		private lib.ui.control.UIGrid gridFile;
		private lib.ui.control.UIGridColumnStyle gsFileName;
		private lib.ui.control.UIButton btnBrowse;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UITextBox txtFile;
		private lib.ui.control.UIButton btnAdd;
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIButton btnCancel;
		private lib.ui.control.UIButton btnDeleteAll;
		private lib.ui.control.UIButton btnDelete;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private lib.ui.control.UILabel lblSymbol;
		private lib.ui.control.UIGrid gridParam;
		private System.Data.DataSet dataSetParam;
		private System.Data.DataTable tableParam;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private lib.ui.control.UIGroupBox uiGroupBox1;
		private lib.ui.control.UIGroupBox uiGroupBox2;
		private lib.ui.control.UIGridColumnStyle gsParamName;
		private lib.ui.control.UIGridColumnStyle gsParamValue;

		/// <summary>
		/// When Library.isEmpty reports this empty, Browse opens the open-file dialog; otherwise it
		/// opens the save dialog with a suggested name built from this prefix.
		/// </summary>
		public string writeFilePrefix = null;//save prefix, if this one has value, file dialog will be save file dialog
		
		public UIViewInterfaceFileAdd()
		{
			InitializeComponent();
			
			init();
		}

		private void init()
		{
		}

		public override void initializeUI()
		{
			base.initializeUI();
			
			// The label shows each date placeholder beside its expansion for the server's current
			// date, so the user can see what the placeholder turns into.
			System.DateTime l_sys_date = ClientLib.getServerSysDate();
			lblSymbol.Text = 
				getSymbolText("{yyyyMMdd}",l_sys_date) + ", " + 
				getSymbolText("{yyMMdd}",l_sys_date) + ", " +
				getSymbolText("{MMMyy}",l_sys_date);			
		}
		
		private string getSymbolText(string a_format_str, DateTime a_date)
		{
			// Gives "placeholder=expansion", and initializeUI joins three of these with ", ".
			return a_format_str+"="+TemplateConvertor.convertTemplate(a_format_str, a_date);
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
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout tableFiles_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
			Janus.Windows.GridEX.GridEXLayout tableParam_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
			this.dataSet = new System.Data.DataSet();
			this.tableFiles = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.gridFile = new lib.ui.control.UIGrid();
			this.gsFileName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.btnDeleteAll = new lib.ui.control.UIButton();
			this.btnBrowse = new lib.ui.control.UIButton();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.txtFile = new lib.ui.control.UITextBox();
			this.btnAdd = new lib.ui.control.UIButton();
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnDelete = new lib.ui.control.UIButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.lblSymbol = new lib.ui.control.UILabel();
			this.gridParam = new lib.ui.control.UIGrid();
			this.tableParam = new System.Data.DataTable();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.gsParamName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsParamValue = new lib.ui.control.UIGridColumnStyle(this.components);
			this.dataSetParam = new System.Data.DataSet();
			this.uiGroupBox1 = new lib.ui.control.UIGroupBox();
			this.uiGroupBox2 = new lib.ui.control.UIGroupBox();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableFiles)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).BeginInit();
			this.uiGroupBox1.SuspendLayout();
			this.uiGroupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableFiles});
			// 
			// tableFiles
			// 
			this.tableFiles.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.dataColumn1});
			this.tableFiles.TableName = "files";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "file";
			// 
			// gridFile
			// 
			this.gridFile.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridFile.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gridFile.DataSource = this.tableFiles;
			tableFiles_Layout_0.LayoutString = "<GridEXLayoutData><RootTable><Caption>files</Caption><Columns Collection=\"true" +
				"\"><Column0 ID=\"file\"><Caption>file</Caption><DataMember>file</DataMember><Key>f" +
				"ile</Key><Position>0</Position></Column0></Columns><GroupCondition ID=\"\" /><Key" +
				">files</Key></RootTable></GridEXLayoutData>";
			this.gridFile.DesignTimeLayout = tableFiles_Layout_0;
			this.gridFile.gridAttribute.allowAddNew = false;
			this.gridFile.gridAttribute.allowEdit = false;
			this.gridFile.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
			this.gridFile.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										 this.gsFileName});
			this.gridFile.Location = new System.Drawing.Point(8, 20);
			this.gridFile.Name = "gridFile";
			this.gridFile.Size = new System.Drawing.Size(304, 100);
			this.gridFile.TabIndex = 0;
			// 
			// gsFileName
			// 
			this.gsFileName.headerText = "=Filename";
			this.gsFileName.key = "file";
			// 
			// btnDeleteAll
			// 
			this.btnDeleteAll.imageSize = new System.Drawing.Size(24, 24);
			this.btnDeleteAll.Location = new System.Drawing.Point(8, 124);
			this.btnDeleteAll.Name = "btnDeleteAll";
			this.btnDeleteAll.Size = new System.Drawing.Size(112, 28);
			this.btnDeleteAll.TabIndex = 1;
			this.btnDeleteAll.TabStop = false;
			this.btnDeleteAll.Text = "=Btn.DeleteAll";
			this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top|AnchorStyles.Right);
			this.btnBrowse.imageSize = new System.Drawing.Size(24, 24);
			this.btnBrowse.Location = new System.Drawing.Point(500, 172);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 28);
			this.btnBrowse.TabIndex = 8;
			this.btnBrowse.TabStop = false;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 176);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(68, 23);
			this.uiLabel1.TabIndex = 7;
			this.uiLabel1.Text = "=Filename";
			// 
			// txtFile
			// 
			this.txtFile.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txtFile.Location = new System.Drawing.Point(80, 176);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(416, 22);
			this.txtFile.TabIndex = 6;
			this.txtFile.Text = "";
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top|AnchorStyles.Right);
			this.btnAdd.imageSize = new System.Drawing.Size(24, 24);
			this.btnAdd.Location = new System.Drawing.Point(528, 172);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(84, 28);
			this.btnAdd.TabIndex = 9;
			this.btnAdd.Text = "=Btn.Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnOK
			// 
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(216, 244);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(84, 28);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(328, 244);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(84, 28);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.imageSize = new System.Drawing.Size(24, 24);
			this.btnDelete.Location = new System.Drawing.Point(124, 124);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(112, 28);
			this.btnDelete.TabIndex = 12;
			this.btnDelete.TabStop = false;
			this.btnDelete.Text = "=Btn.Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// lblSymbol
			// 
			this.lblSymbol.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblSymbol.Location = new System.Drawing.Point(84, 204);
			this.lblSymbol.Name = "lblSymbol";
			this.lblSymbol.Size = new System.Drawing.Size(412, 32);
			this.lblSymbol.TabIndex = 13;
			this.lblSymbol.Text = "";
			this.lblSymbol.TextAlign = ContentAlignment.TopLeft;
			// 
			// gridParam
			// 
			this.gridParam.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridParam.DataSource = this.tableParam;
			tableParam_Layout_0.LayoutString = @"<GridEXLayoutData><RootTable><Caption>download_param</Caption><Columns Collection=""true""><Column0 ID=""name""><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>0</Position><Width>160</Width></Column0><Column1 ID=""param_value""><Caption>param_value</Caption><DataMember>param_value</DataMember><Key>param_value</Key><Position>1</Position></Column1></Columns><GroupCondition ID="""" /><Key>download_param</Key></RootTable></GridEXLayoutData>";
			this.gridParam.DesignTimeLayout = tableParam_Layout_0;
			this.gridParam.gridAttribute.allowAddNew = false;
			this.gridParam.gridAttribute.allowDelete = false;
			this.gridParam.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										  this.gsParamName,
																										  this.gsParamValue});
			this.gridParam.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.SingleSelection;
			this.gridParam.Location = new System.Drawing.Point(8, 20);
			this.gridParam.Name = "gridParam";
			this.gridParam.Size = new System.Drawing.Size(264, 132);
			this.gridParam.TabIndex = 14;
			// 
			// tableParam
			// 
			this.tableParam.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.dataColumn2,
																			  this.dataColumn3});
			this.tableParam.TableName = "download_param";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "name";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "param_value";
			// 
			// gsParamName
			// 
			this.gsParamName.editStyle = UIGridColumnEditStyle.NoSelect;
			this.gsParamName.headerText = "=Name";
			this.gsParamName.key = "name";
			// 
			// gsParamValue
			// 
			this.gsParamValue.headerText = "=Value";
			this.gsParamValue.key = "param_value";
			// 
			// dataSetParam
			// 
			this.dataSetParam.DataSetName = "NewDataSet";
			this.dataSetParam.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSetParam.Tables.AddRange(new System.Data.DataTable[] {
																			  this.tableParam});
			// 
			// uiGroupBox1
			// 
			this.uiGroupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.btnDelete,
																					   this.btnDeleteAll,
																					   this.gridFile});
			this.uiGroupBox1.Location = new System.Drawing.Point(8, 12);
			this.uiGroupBox1.Name = "uiGroupBox1";
			this.uiGroupBox1.Size = new System.Drawing.Size(320, 160);
			this.uiGroupBox1.TabIndex = 15;
			this.uiGroupBox1.TabStop = false;
			this.uiGroupBox1.Text = "=File";
			// 
			// uiGroupBox2
			// 
			this.uiGroupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.gridParam});
			this.uiGroupBox2.Location = new System.Drawing.Point(332, 12);
			this.uiGroupBox2.Name = "uiGroupBox2";
			this.uiGroupBox2.Size = new System.Drawing.Size(280, 160);
			this.uiGroupBox2.TabIndex = 16;
			this.uiGroupBox2.TabStop = false;
			this.uiGroupBox2.Text = "Parameter";
			// 
			// UIViewInterfaceFileAdd
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.uiGroupBox2,
																		  this.uiGroupBox1,
																		  this.lblSymbol,
																		  this.btnCancel,
																		  this.btnOK,
																		  this.btnAdd,
																		  this.btnBrowse,
																		  this.uiLabel1,
																		  this.txtFile});
			this.Name = "UIViewInterfaceFileAdd";
			this.Size = new System.Drawing.Size(624, 284);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableFiles)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).EndInit();
			this.uiGroupBox1.ResumeLayout(false);
			this.uiGroupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region form event
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Commits pending row edits before the row count is checked.
			dataSet.AcceptChanges();
			
			// With no files the user must confirm, and any answer but Yes leaves the form open.
			if(getFileCount() == 0)
			{
				DialogResult l_result = ClientLib.showConfirm(this, ClientInfo.msg("UIViewInterfaceFileAdd.NoFile"), MessageBoxButtons.YesNo);
				
				if(l_result != DialogResult.Yes)
					return;
			}

			this.FindForm().DialogResult = DialogResult.OK;
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.FindForm().DialogResult = DialogResult.Cancel;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Nothing is added when Library.isEmpty reports the text empty. Duplicates are not
			// checked, so the same path can appear twice.
			if (!Library.isEmpty(txtFile.Text))
			{
				System.Data.DataRow l_new_row = tableFiles.NewRow();
				l_new_row["file"] = txtFile.Text;
				tableFiles.Rows.Add(l_new_row);
				tableFiles.AcceptChanges();
			}
		}

		private void btnDeleteAll_Click(object sender, System.EventArgs e)
		{
			// Rows are removed only after the user answers Yes.
			if(ClientLib.showConfirm(this, ClientInfo.msg("Btn.DeleteAll"), MessageBoxButtons.YesNo) == DialogResult.Yes)
				tableFiles.Clear();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			gridFile.deleteSelectedRows();
			// Commits the deletion so removed rows no longer appear in getFiles or getFileCount.
			dataSet.AcceptChanges();
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(Library.isEmpty(writeFilePrefix))
			{
				if(openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK)
				{
					txtFile.Text = openFileDialog.FileName;
				}
			}else
			{
				// With site "S1" and prefix "out.txt", the suggested name is "S1_out.txt".
				saveFileDialog.FileName =  AppInfo.CurrentSecuritySession.site_id + "_" + writeFilePrefix;

				if(saveFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK)
				{
					txtFile.Text = saveFileDialog.FileName;
				}
			}
		}
		#endregion

		#region overrides
		#endregion
		#region private methods
		private void debugOut(object a_msg, params object [] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
		#endregion
		#region public methods
		
		/// <summary>
		/// Replaces the file list from XML. The parameter rows are replaced only when a table is
		/// given, and that table is renamed so Merge fills tableParam instead of adding a second
		/// table.
		/// </summary>
		public void loadFiles(string a_files_xml, DataTable a_param_table)
		{
			loadFiles(this.dataSet, a_files_xml);
			if(a_param_table != null)
			{
				tableParam.Clear();
				a_param_table.TableName = tableParam.TableName;
				this.dataSetParam.Merge(a_param_table);
			}
		}
		
		/// <summary>
		/// The set is cleared first, so XML that fails to parse leaves it empty; the error is only
		/// logged. Disabling DTDs and the resolver stops the reader from fetching external content.
		/// </summary>
		private static void loadFiles(DataSet a_dataset, string a_xml)
		{
			a_dataset.Clear();
			
			try
			{
				XmlReaderSettings l_settings = new XmlReaderSettings();
				l_settings.DtdProcessing = DtdProcessing.Prohibit;
				l_settings.XmlResolver = null;
				a_dataset.ReadXml(XmlReader.Create(new StringReader(a_xml), l_settings));
			}catch(Exception e)
			{
				Library.debugOut("UIViewInterfaceFileAdd", "failed to load files from xml : " + a_xml + System.Environment.NewLine + e.Message);
			}
		}
		
		public string getFiles()
		{
			dataSet.AcceptChanges();
			// Its "files"/"file" shape is what loadFiles and the static getFiles read back.
			return dataSet.GetXml();
		}

		public System.Data.DataTable getParameters()
		{
			dataSetParam.AcceptChanges();
			// Returns a copy, so the caller's edits don't reach the grid.
			return tableParam.Copy();
		}
		
		public int getFileCount()
		{
			// Select with no filter leaves out deleted rows.
			return tableFiles.Select().Length;
		}
		public static int getFileCount(string a_xml)
		{
			return UIViewInterfaceFileAdd.getFiles(a_xml).Length;
		}
		/// <summary>
		/// Returns an empty array when the XML doesn't parse or has no "files" table with a "file"
		/// column.
		/// </summary>
		public static string[] getFiles(string a_xml)
		{
			DataSet l_set = new DataSet();
			loadFiles(l_set, a_xml);

			if( l_set.Tables["files"] != null 
			    &&  l_set.Tables["files"].Columns["file"] != null)
			{
				DataRow[] l_rows = l_set.Tables["files"].Select();
				string[] l_files = new string[l_rows.Length];
						
				for(int i =0; i < l_rows.Length;i++)
				{
					l_files[i] = l_rows[i]["file"].ToString();
				}
				return l_files;
			}
			return new string[0];
		}
		#endregion
	}
}
