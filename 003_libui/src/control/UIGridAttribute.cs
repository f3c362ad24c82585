using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Janus.Windows.GridEX;
using lib.info;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A UIGrid's settings as its screen sets them: what the user may do in it, how rows are
	/// selected, the column styles, the columns of loaded rows that stay as loaded, and the
	/// criteria table of a selection-criteria grid.
	/// </summary>
	public class UIGridAttribute
	{
		private bool _allowAddNew=true;
		private bool _allowEdit=true;
		private bool _allowDelete=true;
		private UIGridRowSelectionMode _rowSelectionMode=UIGridRowSelectionMode.MultipleSelection;
		private UIGridCellSelectionMode _cellSelectionMode=UIGridCellSelectionMode.SingleCell;
		private UIGridEnterKeyBehavior _enterKeyBehavior=UIGridEnterKeyBehavior.NextRow;
		private bool _showRecordNavigator=true;
		private bool _columnAutoResize=true;
		private string _protectOldRowColumns=null;
		private string _deleteRowWarningMessage="=Msg.AskDelete";
		private UIGridColumnStyleCollection _columnStyles=new UIGridColumnStyleCollection();
		private DataTable criteriaTable=null;

		public UIGridAttribute()
		{
		}

		[DefaultValue(true)]
		public bool allowAddNew
		{
			get { return _allowAddNew; }
			set { _allowAddNew=value; }
		}

		[DefaultValue(true)]
		public bool allowEdit
		{
			get { return _allowEdit; }
			set { _allowEdit=value; }
		}

		[DefaultValue(true)]
		public bool allowDelete
		{
			get { return _allowDelete; }
			set { _allowDelete=value; }
		}

		[DefaultValue(UIGridRowSelectionMode.MultipleSelection)]
		public UIGridRowSelectionMode rowSelectionMode
		{
			get { return _rowSelectionMode; }
			set { _rowSelectionMode=value; }
		}

		[DefaultValue(UIGridCellSelectionMode.SingleCell)]
		public UIGridCellSelectionMode cellSelectionMode
		{
			get { return _cellSelectionMode; }
			set { _cellSelectionMode=value; }
		}

		[DefaultValue(UIGridEnterKeyBehavior.NextRow)]
		public UIGridEnterKeyBehavior enterKeyBehavior
		{
			get { return _enterKeyBehavior; }
			set { _enterKeyBehavior=value; }
		}

		/// <summary>
		/// Kept as set: the grid shows no record navigator.
		/// </summary>
		[DefaultValue(true)]
		public bool showRecordNavigator
		{
			get { return _showRecordNavigator; }
			set { _showRecordNavigator=value; }
		}

		[DefaultValue(true)]
		public bool columnAutoResize
		{
			get { return _columnAutoResize; }
			set { _columnAutoResize=value; }
		}

		/// <summary>
		/// The columns, comma separated, that rows loaded from the data source keep as loaded.
		/// </summary>
		[DefaultValue(null)]
		public string protectOldRowColumns
		{
			get { return _protectOldRowColumns; }
			set { _protectOldRowColumns=value; }
		}

		/// <summary>
		/// The question asked before rows are deleted ("=" a message key); empty deletes without
		/// asking.
		/// </summary>
		[DefaultValue("=Msg.AskDelete")]
		public string deleteRowWarningMessage
		{
			get { return _deleteRowWarningMessage; }
			set { _deleteRowWarningMessage=value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIGridColumnStyleCollection columnStyles
		{
			get { return _columnStyles; }
		}

		public bool isProtectedColumn(string a_column_key)
		{
			if (Library.isEmpty(_protectOldRowColumns))
				return false;
			foreach (string col in _protectOldRowColumns.Split(','))
			{
				if (String.Compare(col.Trim(), a_column_key, true)==0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gives the grid these settings.
		/// </summary>
		public void setJanusGrid(GridEX a_grid)
		{
			a_grid.AllowAddNew=_allowAddNew;
			a_grid.AllowEdit=_allowEdit;
			a_grid.AllowDelete=_allowDelete;
			a_grid.SelectionMode=_rowSelectionMode==UIGridRowSelectionMode.MultipleSelection
				? Janus.Windows.GridEX.SelectionMode.MultipleSelection : Janus.Windows.GridEX.SelectionMode.SingleSelection;
			a_grid.CellSelectionMode=_cellSelectionMode==UIGridCellSelectionMode.EntireRow ? CellSelectionMode.EntireRow : CellSelectionMode.SingleCell;
			a_grid.EnterKeyBehavior=_enterKeyBehavior==UIGridEnterKeyBehavior.None ? EnterKeyBehavior.None : EnterKeyBehavior.NextRow;
			a_grid.ColumnAutoResize=_columnAutoResize;
		}

		/// <summary>
		/// Makes the criteria table (getDataTable) of the criterion rows a_criteria (col_name,
		/// caption, data_type C, N or D, default): a column for each, of its type, with its
		/// default; and a column style that shows its caption and type.
		/// </summary>
		public void initSelectionCriteria(IEnumerable a_criteria)
		{
			criteriaTable=new DataTable();
			foreach (DataRow row in a_criteria)
			{
				string type=row["data_type"].ToString();
				DataColumn col=criteriaTable.Columns.Add(row["col_name"].ToString(), type=="N" ? typeof(decimal) : type=="D" ? typeof(DateTime) : typeof(string));
				string dflt=ClientInfo.LookupProcesser.getLookupParamDefaultString(type, row["default"].ToString());
				if (!Library.isEmpty(dflt))
					col.DefaultValue=Convert.ChangeType(dflt, col.DataType);
				UIGridColumnStyle style=new UIGridColumnStyle();
				style.key=col.ColumnName;
				style.headerText=row["caption"].ToString();
				style.dataType=type=="N" ? DataType.NUMBER : type=="D" ? DataType.DATE : DataType.STRING;
				_columnStyles.Add(style);
			}
		}

		public DataTable getDataTable()
		{
			return criteriaTable;
		}
	}
}
