/*
 * Shows detail rows in a grid whose Add button picks rows through a lookup instead of a typed
 * form. Add raises BeforeAdd, then refuses the add when ReadOnly is set. Otherwise it passes the
 * lookup type, the two parameter rows, the bound table and the key and value field lists to
 * UIViewLookup.selectDataRow. Delete removes the selected rows directly from the grid.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using lib.data;
using lib.exception;
using lib.util;
using lib.svc;

namespace lib.ui.appform
{
	/// <summary>
	/// Show a detail master/detail
	/// </summary>
	public class UIDetailSelectView : lib.ui.control.UIView
	{
		private string _dataLookupType;
		private string _dataLookupKeyFields;
		private string _dataLookupValueFields;
		private lib.ui.control.UIButton btnAdd;
		private lib.ui.control.UIButton btnDelete;
		protected lib.ui.control.UIGrid gridData;
		protected System.Data.DataSet dataSet;
		protected System.Data.DataTable tableData;

		public event EventHandler BeforeAdd;

		private bool _readOnly = false;

		/// <summary>
		/// Created once and exposed through getters only, so callers fill these rows in place
		/// before Add is clicked.
		/// </summary>
		private ParameterRow _dataLookupParameterRow = new ParameterRow();
		private SqlParameterRow _dataLookupSqlParameterRow = new SqlParameterRow();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIDetailSelectView()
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
			this.btnAdd = new lib.ui.control.UIButton();
			this.btnDelete = new lib.ui.control.UIButton();
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// btnAdd
			// 
			this.btnAdd.imageSize = new System.Drawing.Size(24, 24);
			this.btnAdd.Location = new System.Drawing.Point(8, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 28);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "=Btn.Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.imageSize = new System.Drawing.Size(24, 24);
			this.btnDelete.Location = new System.Drawing.Point(88, 8);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 28);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "=Btn.Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.gridData.DataSource = this.tableData;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.Location = new System.Drawing.Point(8, 44);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(492, 272);
			this.gridData.TabIndex = 2;
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableData});
			// 
			// UIDetailSelectView
			// 
			this.Controls.Add(this.gridData);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Name = "UIDetailSelectView";
			this.Size = new System.Drawing.Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			this.gridData.deleteSelectedRows();
		}

		public ParameterRow dataLookupParameterRow
		{
			get{return this._dataLookupParameterRow;}
		}
		public SqlParameterRow dataLookupSqlParameterRow
		{
			get{return this._dataLookupSqlParameterRow;}
		}

		[DefaultValue(null)]
		public virtual string dataLookupType
		{
			get
			{return _dataLookupType;}
			set
			{_dataLookupType = value;}
		}
		
		[DefaultValue(null)]
		public virtual string dataLookupKeyFields
		{
			get
			{return _dataLookupKeyFields;}
			set
			{_dataLookupKeyFields = value;}
		}
		[DefaultValue(null)]
		public virtual string dataLookupValueFields
		{
			get
			{return _dataLookupValueFields;}
			set
			{_dataLookupValueFields = value;}
		}

		[DefaultValue(null)]
		public DataTable dataSource
		{
			get
			{ 
				return (DataTable)this.gridData.DataSource; 				
			}
			set
			{
				this.gridData.DataSource = value; 
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// BeforeAdd fires before the read-only check, so its subscribers run even when the add
			// is refused.
			if (this.BeforeAdd != null) this.BeforeAdd(this,e);
			if (this.ReadOnly == true)
				throw new AppException("Error.DisallowRecAdd");
			// All lookup arguments are read when the button is clicked, so property changes take
			// effect on the next Add.
			UIViewLookup.selectDataRow(
				this,
				this.dataLookupType,
				this.dataLookupParameterRow,
				this.dataLookupSqlParameterRow,
				this.dataSource,
				this.dataLookupKeyFields,
				this.dataLookupValueFields);
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return this._readOnly;
			}
			set
			{
				this._readOnly = value;
				// Only btnAdd follows ReadOnly; btnDelete's Enabled state is not changed here.
				this.btnAdd.Enabled = value==true?false:true;
			}
		}		
	}
}
