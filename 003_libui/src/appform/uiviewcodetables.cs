/*
 * Edits the rows of one code-table type as a grid of code and description columns bound to the
 * code_table DataTable. The data set control opens when the view initialises and uses
 * multiple-master editing. Its two events tie reads and writes to codeTableType: before an open,
 * the type is added as a parameter; before a save, it is written into new and changed rows. The
 * New and Delete tasks are hidden, and the grid protects code_table_key on existing rows.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using lib.util;

namespace lib.ui.appform {
	/// <summary>
	/// Summary description for UIViewCodeTables.
	/// </summary>
	public class UIViewCodeTables : UIControlFormView {
		private lib.ui.control.UIGrid gridData;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Data.DataTable tableCode;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		/// <summary>
		/// Set only by the one-argument constructor; the parameterless constructor leaves it null.
		/// </summary>
		private string codeTableType;

		public UIViewCodeTables() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			init();
		}
		public UIViewCodeTables(string a_table_type) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			codeTableType = a_table_type;
			init();
		}

		/// <summary>
		/// Returns the table type given at construction, or null when the parameterless constructor
		/// was used.
		/// </summary>
		public override string getInitParameter() {
			return  codeTableType; 
		}

		private void init() {
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing )
			{
				if(components != null)
				{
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
			components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridData_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.gridData = new lib.ui.control.UIGrid();
			this.tableCode = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.uiGridColumnStyle1 = new ui.control.UIGridColumnStyle(this.components);
			this.uiGridColumnStyle2 = new ui.control.UIGridColumnStyle(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableCode)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
			this.tableCode});
			// 
			// datasetControl
			// 
			this.datasetControl.clearAfterSave = false;
			this.datasetControl.controlKey = "CODE_TABLE";
			this.datasetControl.editStyle = lib.ui.UIDataSetControlEditStyle.MultipleMasterRecord;
			this.datasetControl.openWhenInit = true;
			this.datasetControl.DataSetOpenBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetOpenBefore);
			this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetSaveBefore);
			// 
			// tbNew
			// 
			this.tbNew.visible = false;
			// 
			// tbDelete
			// 
			this.tbDelete.visible = false;
			// 
			// gridData
			// 
			this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.gridData.DataMember = "code_table";
			this.gridData.DataSource = this.dataSet;
			gridData_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>code_table</Caption><Columns Collection=\"true\"><Column0 ID=\"code_table_key\"><Caption>code_table_key</Caption><DataMember>code_table_key</DataMember><Key>code_table_key</Key><Position>0</Position></Column0><Column1 ID=\"description\"><Caption>descri" +
				"ption</Caption><DataMember>description</DataMember><Key>description</Key><Positio" +
				"n>1</Position></Column1></Columns><GroupCondition ID=\"\" /><Key>code_table</Key></RootTable" +
				"></GridEXLayoutData>";
			this.gridData.DesignTimeLayout = gridData_DesignTimeLayout;
			this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
			this.uiGridColumnStyle1,
			this.uiGridColumnStyle2});
			this.gridData.gridAttribute.protectOldRowColumns = "code_table_key";
			this.gridData.Location = new System.Drawing.Point(8, 8);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(504, 304);
			this.gridData.TabIndex = 0;
			// 
			// tableCode
			// 
			this.tableCode.Columns.AddRange(new System.Data.DataColumn[] {
			this.dataColumn1,
			this.dataColumn2});
			this.tableCode.TableName = "code_table";
			// 
			// dataColumn1
			// 
			this.dataColumn1.Caption = "Code";
			this.dataColumn1.ColumnName = "code_table_key";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "description";
			// 
			// uiGridColumnStyle1
			// 
			this.uiGridColumnStyle1.headerText = "=Code";
			this.uiGridColumnStyle1.key = "code_table_key";
			// 
			// uiGridColumnStyle2
			// 
			this.uiGridColumnStyle2.headerText = "=Description";
			this.uiGridColumnStyle2.key = "description";
			// 
			// UIViewCodeTables
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.gridData});
			this.Name = "UIViewCodeTables";
			this.Size = new System.Drawing.Size(520, 320);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableCode)).EndInit();
			this.ResumeLayout(false);
				
		}
		#endregion

		/// <summary>
		/// Runs before each open, adding the type as the code_table_type parameter of the request.
		/// </summary>
		private void DataSetControl_DataSetOpenBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
			e.parameterRow.addParameter("code_table_type", codeTableType);
		}

		private void DataSetControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
			// A null filter and sort select rows by state alone: added rows and the current
			// version of modified rows. Unchanged and deleted rows are skipped. For example, with
			// one new row and one edited row, both get the type and no other row changes.
			foreach (DataRow row in tableCode.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent)) {
				row["code_table_type"] = codeTableType;
			}
		}
	}
}
