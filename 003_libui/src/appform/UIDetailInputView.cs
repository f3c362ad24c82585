/*
 * Shows detail rows of a DataTable in a grid with Add, Delete and Edit buttons. Add and Edit open
 * a row dialog from createInputView, which subclasses must override, and copy the dialog's
 * returned row into the table. Before the dialog opens, Add gives it a link back to this view so
 * its OK button can call checkDuplicateKeyFields. That check uses a sorted DataView that
 * initializeUI builds from keyFields, so dataSource and keyFields must be set before initializeUI
 * runs. Delete, Add and Edit each raise DataRowValuesChanged after changing rows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using lib.data;
using lib.exception;
using lib.util;
using lib.events;
using System.Data.SqlClient;
using lib.ui.control;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIDetailInputView.
	/// </summary>
	public class UIDetailInputView : lib.ui.control.UIView
	{
		private lib.ui.control.UIButton btnAdd;
		private lib.ui.control.UIButton btnDelete;
		protected lib.ui.control.UIGrid gridData;
		protected System.Data.DataSet dataSet;
		protected System.Data.DataTable tableData;
		private lib.ui.control.UIButton btnEdit;

		public event EventHandler DataRowValuesChanged;
		public event StateEventHandler AddButtonClick;
		public event MouseEventHandler GridRowClick;

		private bool _allowInsert = true;
		private bool _allowEdit = true;
		private bool _allowDelete = true;
		private bool _readOnly = false;
		/// <summary>
		/// Comma-separated column list that becomes the DataView sort order used for duplicate-key
		/// lookups.
		/// </summary>
		private string _keyFields = null;
		private string _keyFieldsErrorMsg = null;
		/// <summary>
		/// Built only in initializeUI; it stays null when keyFields is empty, and then no duplicate
		/// check happens.
		/// </summary>
		private DataView keySearchView = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIDetailInputView()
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
			this.btnEdit = new lib.ui.control.UIButton();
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
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridData.Location = new System.Drawing.Point(8, 44);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(492, 272);
			this.gridData.TabIndex = 2;
			this.gridData.DeletingRecords += new System.ComponentModel.CancelEventHandler(this.gridData_DeletingRecords);
			this.gridData.RowClick += new System.Windows.Forms.MouseEventHandler(this.gridData_RowClick);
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
			// btnEdit
			// 
			this.btnEdit.imageSize = new System.Drawing.Size(24, 24);
			this.btnEdit.Location = new System.Drawing.Point(168, 8);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(75, 28);
			this.btnEdit.TabIndex = 3;
			this.btnEdit.Text = "=Btn.Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// UIDetailInputView
			// 
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.gridData);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Name = "UIDetailInputView";
			this.Size = new System.Drawing.Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Exceptions thrown by subscribers are passed to ClientLib.errHandle rather than escaping
		/// the button handler that raised the event.
		/// </summary>
		private void onDataRowValuesChanged()
		{
			if (this.DataRowValuesChanged!=null)
			{
				try
				{
					this.DataRowValuesChanged(this,EventArgs.Empty);
				}
				catch(Exception exception)
				{
					ClientLib.errHandle(this,exception);
				}
				finally
				{
				}
			}
		}

		public IList getSelectedRows()
		{
			return this.gridData.getSelectedRows();
		}

		public void selectAllRows()
		{
			this.gridData.setAllRowsSelected(true);
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			this.gridData.deleteSelectedRows();
			this.onDataRowValuesChanged();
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

		[DefaultValue(null)]
		public string keyFields
		{
			get
			{return _keyFields;}
			set
			{_keyFields = value;}
		}

		[DefaultValue(null)]
		public string keyFieldsErrorMsg
		{
			get
			{return _keyFieldsErrorMsg;}
			set
			{_keyFieldsErrorMsg = value;}
		}

		/// <summary>
		/// Subclasses must override this, because Add and Edit both call it and this base version
		/// always throws.
		/// </summary>
		protected virtual UIDetailDataRowInputView createInputView()
		{
			throw new Exception("Please define UIDetailDataRowInputView");
		}

		private void gridData_RowClick(object sender, MouseEventArgs e)
		{
			// A double-click runs the edit through btnEdit before GridRowClick subscribers are
			// notified.
			if (e.Clicks > 1)
			{
				this.btnEdit.PerformClick();
			}
			if (this.GridRowClick!=null)
				this.GridRowClick(this,e);
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (this.allowInsert == false || ReadOnly == true)
				throw new AppException("Error.DisallowRecAdd");

			UIDetailDataRowInputView view = this.createInputView();
			view.detailInputView = this;
			
			// NewRow gives a detached row with the table's columns; AddButtonClick subscribers can
			// prefill it before the dialog shows it.
			DataRow row = this.dataSource.NewRow();
			if (this.AddButtonClick!= null)
				this.AddButtonClick(this,new StateEventArgs(row));

			DataRow result = view.showDataRowDialog(this,row);
			if (result!=null)
			{
				// A null result (Cancel) discards the detached row, so the table changes only when
				// OK returns a row.
				Library.copyDataRow(result,row);
				this.dataSource.Rows.Add(row);
				this.onDataRowValuesChanged();
			}
		}

		public void checkDuplicateKeyFields(DataRow a_row)
		{
			// Example: with keyFields "Code, Seq" the fields are "Code" and " Seq", and both are
			// trimmed before reading the row. An empty value throws NullValue. Otherwise FindRows
			// matches existing table rows on those columns. A new row is still detached here, so
			// it cannot match itself.
			if (this.keySearchView != null && this.keySearchView.Sort != null)
			{
				string[] fields = this.keySearchView.Sort.Split(',');
				object[] keyValues = new object[fields.Length];
				for (int k=0;k<fields.Length;k++)
				{
					keyValues[k] = a_row[fields[k].Trim()];
					if (Library.isEmpty(keyValues[k]))
					{
						throw new AppException("Error.NullValue", new string[] {this.keyFieldsErrorMsg}); 
					}
				}
				DataRowView[] rows = this.keySearchView.FindRows(keyValues);
				if ((rows != null)&&(rows.Length>0))
					throw new AppException("Error.ValueAlreadyExists", new string[] {this.keyFieldsErrorMsg});
			}
		}

		public override void initializeUI()
		{
			base.initializeUI();
			if (!Library.isEmpty(this.keyFields))
			{
				// The view wraps the table assigned at this moment; assigning a different
				// dataSource later leaves lookups on the old table.
				this.keySearchView = new DataView(this.dataSource);
				this.keySearchView.Sort = this.keyFields;
			}
			if (this.allowInsert == false)
			{
				this.btnAdd.Visible = false;
				this.gridData.gridAttribute.allowAddNew = false;
			}
			if (this.allowDelete == false)
			{
				this.btnDelete.Visible = false;
				this.gridData.gridAttribute.allowDelete = false;
			}
			if (this.allowEdit == false)
			{
				this.btnEdit.Visible = false;
			}
			// With Add and Delete both hidden, the grid moves up into the button strip and grows
			// by the gap: 44 - 8 = 36 pixels, so a height of 272 becomes 308.
			if (this.allowInsert == false && this.allowDelete == false)
			{
				this.gridData.Size = new Size(this.gridData.Size.Width,
					this.gridData.Size.Height+(this.gridData.Location.Y-this.btnAdd.Location.Y));
				this.gridData.Location = this.btnAdd.Location;
			}
			// Collapses btnEdit so it takes no room; edits are reached by double-clicking a row,
			// which calls PerformClick on it.
			this.btnEdit.Size = new Size(0,0);
		}

		[DefaultValue(true)]
		public virtual bool allowInsert
		{
			get
			{
				return this._allowInsert;
			}
			set
			{
				this._allowInsert = value;
			}
		}

		[DefaultValue(true)]
		public virtual bool allowEdit
		{
			get
			{
				return this._allowEdit;
			}
			set
			{
				this._allowEdit = value;
			}
		}

		[DefaultValue(true)]
		public virtual bool allowDelete
		{
			get
			{
				return this._allowDelete;
			}
			set
			{
				this._allowDelete = value;
			}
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
				// Each button's Enabled is the inverse of the new ReadOnly value.
				this.btnAdd.Enabled = value==true?false:true;
				this.btnDelete.Enabled = value==true?false:true;
				this.btnEdit.Enabled = value==true?false:true;
			}
		}

		private void gridData_DeletingRecords(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
			if (this.allowDelete == false || ReadOnly == true)
				{
					// Cancel is set before throwing so the grid keeps the rows; the exception is
					// caught just below and reported through errHandle.
					e.Cancel = true;
					throw new AppException("Error.DisallowRecDelete");
				}
			}
			catch (Exception processException)
			{
				ClientLib.errHandle(this, processException);
			}
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			DataRow selectedRow = this.gridData.getSelectedRow();
			if(selectedRow != null)
			{
				if(allowEdit)
				{
					// A read-only view ignores the edit silently, while a missing selection throws
					// NoRowToEdit.
					if (this.ReadOnly == true)
						return;
					UIDetailDataRowInputView view = this.createInputView();
					// detailInputView is not set here, so OK in the edit dialog performs no
					// duplicate-key check.
					view.protectKeyFields();
					DataRow result = view.showDataRowDialog(this,selectedRow);
					// Raised only when the dialog returned a row and it was copied.
					if (result!=null)
					{
						Library.copyDataRow(result,selectedRow);
						this.onDataRowValuesChanged();
					}
				}
			}
			else
			{
				throw new AppException("Error.NoRowToEdit");
			}
		}
	}
}
