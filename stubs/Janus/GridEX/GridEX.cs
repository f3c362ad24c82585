// Stands in for the Janus GridEX grid: a DataGridView that takes its columns from a layout or from
// its data source and raises the grid's editing, updating, link, button and deleting events.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Holds the View enum, so that in a grid subclass View.CardView names it rather than
	/// System.Windows.Forms.View.
	/// </summary>
	public class GridEXBase : DataGridView
	{
		public enum View { TableView, CardView }
	}

	public class GridEX : GridEXBase
	{
		const int BUTTON_WIDTH = 18;
		const int WM_KEYDOWN = 0x100;

		GridEXTable rootTable;
		GridEXLayout designTimeLayout;
		GridEXDropDownCollection dropDowns = new GridEXDropDownCollection();
		GridEXSelectedItemCollection selectedItems;
		ControlStyle editorsControlStyle = new ControlStyle();
		bool automaticSort = true;
		DataRow newRow;
		bool newRowEdited;
		bool picked;
		object pickedValue;
		string searchText = "";
		DateTime searchTime;

		public event CancelEventHandler DeletingRecords;
		public event EditingCellEventHandler EditingCell;
		public event UpdatingCellEventHandler UpdatingCell;
		public event ColumnActionEventHandler LinkClicked;
		public event ColumnActionEventHandler ColumnButtonClick;
		public new event ColumnActionEventHandler CellValueChanged;
		public event ColumnActionEventHandler CellUpdated;

		public GridEX()
		{
			AutoGenerateColumns = false;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			MultiSelect = false;
			selectedItems = new GridEXSelectedItemCollection(this);
		}

		#region structure

		/// <summary>
		/// The grid's columns; setting it shows them in their order and has the rows read again.
		/// </summary>
		public GridEXTable RootTable
		{
			get { return rootTable; }
			set
			{
				rootTable = value;
				rootTable.grid = this;
				foreach (GridEXColumn col in rootTable.Columns)
				{
					col.detach();
				}
				Columns.Clear();
				foreach (GridEXColumn col in rootTable.Columns)
				{
					applyColumn(col);
				}
				if (Columns.Count > 0)
				{
					refreshRows();
				}
			}
		}

		public GridEXLayout DesignTimeLayout
		{
			get { return designTimeLayout; }
			set
			{
				designTimeLayout = value;
				RootTable = value.readRootTable();
			}
		}

		/// <summary>
		/// One column for each field of the bound list (a check box for a bool field); child lists
		/// are left out.
		/// </summary>
		public void RetrieveStructure()
		{
			GridEXTable table = new GridEXTable();
			foreach (PropertyDescriptor field in new BindingContext()[DataSource, DataMember].GetItemProperties())
			{
				if (! typeof(IList).IsAssignableFrom(field.PropertyType))
				{
					GridEXColumn col = table.Columns.add(field.Name);
					if (field.PropertyType == typeof(bool))
					{
						col.ColumnType = ColumnType.CheckBox;
					}
				}
			}
			RootTable = table;
		}

		/// <summary>
		/// A grid without columns takes them from the data it is bound to.
		/// </summary>
		private void retrieveIfEmpty()
		{
			DataSet set = DataSource as DataSet;
			bool listThere = set == null || String.IsNullOrEmpty(DataMember) || set.Tables.Contains(DataMember);
			if (DataSource != null && listThere && (rootTable == null || rootTable.Columns.Count == 0))
			{
				RetrieveStructure();
			}
		}

		/// <summary>
		/// A DataSet's table that the grid names may come only at the DataSet's EndInit, after the
		/// grid was bound; the grid then takes its columns when it is placed.
		/// </summary>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			retrieveIfEmpty();
			base.OnBindingContextChanged(e);
		}

		protected override void OnDataSourceChanged(EventArgs e)
		{
			retrieveIfEmpty();
			base.OnDataSourceChanged(e);
		}

		protected override void OnDataMemberChanged(EventArgs e)
		{
			retrieveIfEmpty();
			base.OnDataMemberChanged(e);
		}

		/// <summary>
		/// Shows the column's settings in its DataGridView column, made anew when the kind of cell
		/// changes.
		/// </summary>
		internal void applyColumn(GridEXColumn a_col)
		{
			Type kind = viewKind(a_col);
			DataGridViewColumn view = a_col.view;
			bool replaced = view != null && view.GetType() != kind;
			if (view == null || replaced)
			{
				int width = a_col.Width;
				bool visible = a_col.Visible;
				view = (DataGridViewColumn) Activator.CreateInstance(kind);
				if (a_col.view == null)
				{
					Columns.Add(view);
				}
				else
				{
					int index = a_col.view.Index;
					Columns.RemoveAt(index);
					Columns.Insert(index, view);
				}
				view.Tag = a_col;
				a_col.view = view;
				view.Width = width;
				view.Visible = visible;
			}
			view.Name = a_col.Key;
			view.HeaderText = a_col.Caption;
			view.DataPropertyName = a_col.DataMember;
			view.DefaultCellStyle.Format = a_col.FormatString;
			if (a_col.NullText != null)
			{
				view.DefaultCellStyle.NullValue = a_col.NullText;
			}
			view.ReadOnly = ! a_col.Selectable || a_col.EditType == EditType.NoEdit || isCheckBox(a_col);
			view.Resizable = a_col.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
			view.SortMode = automaticSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
			DataGridViewComboBoxColumn combo = view as DataGridViewComboBoxColumn;
			if (combo != null)
			{
				combo.DataSource = a_col.DropDown.DataSource;
				combo.DisplayMember = a_col.DropDown.DisplayMember;
				combo.ValueMember = a_col.DropDown.ValueMember;
			}
			if (replaced)
			{
				refreshRows();
			}
		}

		/// <summary>
		/// Has the bound rows read again, so that columns made after binding show their values.
		/// </summary>
		private void refreshRows()
		{
			object source = DataSource;
			string member = DataMember;
			if (source != null)
			{
				DataSource = null;
				DataSource = source;
				DataMember = member;
			}
		}

		/// <summary>
		/// A check box column is a read-only text column on which the grid draws and toggles the
		/// check box itself, for any pair of true and false values.
		/// </summary>
		private static bool isCheckBox(GridEXColumn a_col)
		{
			return a_col.ColumnType == ColumnType.CheckBox || a_col.EditType == EditType.CheckBox;
		}

		private static Type viewKind(GridEXColumn a_col)
		{
			if (a_col.ColumnType == ColumnType.Link)
			{
				return typeof(DataGridViewLinkColumn);
			}
			if (a_col.ColumnType == ColumnType.Image)
			{
				return typeof(DataGridViewImageColumn);
			}
			return a_col.DropDown != null ? typeof(DataGridViewComboBoxColumn) : typeof(DataGridViewTextBoxColumn);
		}

		internal GridEXColumn column(int a_index)
		{
			return a_index < 0 ? null : Columns[a_index].Tag as GridEXColumn;
		}

		public GridEXDropDownCollection DropDowns
		{
			get { return dropDowns; }
		}

		#endregion

		#region settings

		public NewRowPosition NewRowPosition { get; set; }

		public DataGridViewCellStyle AlternatingRowFormatStyle
		{
			get { return AlternatingRowsDefaultCellStyle; }
		}

		public ControlStyle EditorsControlStyle
		{
			get { return editorsControlStyle; }
		}

		/// <summary>
		/// Whether Down on the last row (or in an empty grid) adds a new record to the bound table; the
		/// grid deletes it again when it is left before a cell of it was edited.
		/// </summary>
		public bool AllowAddNew { get; set; }

		public bool AllowEdit
		{
			get { return ! ReadOnly; }
			set { ReadOnly = ! value; }
		}

		/// <summary>
		/// Whether Delete removes rows.
		/// </summary>
		public bool AllowDelete { get; set; }

		public new SelectionMode SelectionMode
		{
			get { return MultiSelect ? SelectionMode.MultipleSelection : SelectionMode.SingleSelection; }
			set { MultiSelect = value == SelectionMode.MultipleSelection; }
		}

		public CellSelectionMode CellSelectionMode
		{
			get { return base.SelectionMode == DataGridViewSelectionMode.FullRowSelect ? CellSelectionMode.EntireRow : CellSelectionMode.SingleCell; }
			set { base.SelectionMode = value == CellSelectionMode.EntireRow ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect; }
		}

		public EnterKeyBehavior EnterKeyBehavior { get; set; }

		public bool ColumnAutoResize
		{
			get { return AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill; }
			set { AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
		}

		/// <summary>
		/// Whether a click on a column header sorts the rows by it.
		/// </summary>
		public bool AutomaticSort
		{
			get { return automaticSort; }
			set
			{
				automaticSort = value;
				foreach (DataGridViewColumn view in Columns)
				{
					view.SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
				}
			}
		}

		/// <summary>
		/// Typing in a read-only grid goes to the first row whose value in this column starts with
		/// the letters typed within a second of each other.
		/// </summary>
		public GridEXColumn SearchColumn { get; set; }

		// Kept as set: the grid shows child tables, the filter row, cards and the record navigator
		// not, and Escape reaches the form already when no cell is being edited.

		public bool Hierarchical { get; set; }
		public FilterMode FilterMode { get; set; }
		public View View { get; set; }
		public string CardCaptionPrefix { get; set; }
		public bool CenterSingleCard { get; set; }
		public bool ExpandableCards { get; set; }
		public string RecordNavigatorText { get; set; }
		public bool AcceptsEscape { get; set; }

		#endregion

		#region rows

		/// <summary>
		/// The position of the current row; -1 when there is none.
		/// </summary>
		public int Row
		{
			get { return CurrentRow == null ? -1 : CurrentRow.Index; }
		}

		/// <summary>
		/// The column of the current cell; a hidden column is not made current.
		/// </summary>
		public GridEXColumn CurrentColumn
		{
			get { return CurrentCell == null ? null : column(CurrentCell.ColumnIndex); }
			set
			{
				if (Rows.Count > 0 && value.Visible)
				{
					CurrentCell = Rows[Math.Max(Row, 0)].Cells[value.view.Index];
				}
			}
		}

		public GridEXSelectedItemCollection SelectedItems
		{
			get { return selectedItems; }
		}

		public GridEXRow GetRow()
		{
			return CurrentRow == null ? null : new GridEXRow(this, CurrentRow.Index);
		}

		public GridEXRow GetRow(int a_position)
		{
			return a_position >= 0 && a_position < Rows.Count ? new GridEXRow(this, a_position) : null;
		}

		public GridEXRow[] GetRows()
		{
			GridEXRow[] rows = new GridEXRow[RowCount];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = new GridEXRow(this, i);
			}
			return rows;
		}

		/// <summary>
		/// Writes a value into the current row's cell of the column.
		/// </summary>
		public void SetValue(string a_key, object a_value)
		{
			GetRow().Cells[a_key].Value = a_value;
		}

		/// <summary>
		/// Writes the cell being edited and ends the edit of the current row in the bound list.
		/// </summary>
		public void UpdateData()
		{
			EndEdit();
			CurrencyManager manager = rowManager();
			if (manager != null)
			{
				endCurrentEdit(manager);
			}

		}

		/// <summary>
		/// Has the bound list take the current row's edit. When that row is a new record, Mono's
		/// grid adds a second row for it, a blank row below the last that is in no list; it is
		/// dropped.
		/// </summary>
		private void endCurrentEdit(CurrencyManager a_manager)
		{
			a_manager.EndCurrentEdit();
			while (Rows.Count > a_manager.Count)
			{
				Rows.RemoveAt(Rows.Count - 1);
			}
		}

		/// <summary>
		/// Deletes the selected rows, or else the current one, when AllowDelete is set and no
		/// DeletingRecords handler cancels.
		/// </summary>
		public void Delete()
		{
			ArrayList positions = selectedPositions();
			if (positions.Count == 0 && CurrentRow != null)
			{
				positions.Add(CurrentRow.Index);
			}
			if (! AllowDelete || positions.Count == 0)
			{
				return;
			}
			CancelEventArgs e = new CancelEventArgs();
			OnDeletingRecords(e);
			if (e.Cancel)
			{
				return;
			}
			CurrencyManager manager = rowManager();
			for (int i = positions.Count - 1; i >= 0; i--)
			{
				manager.RemoveAt((int) positions[i]);
			}
		}

		private CurrencyManager rowManager()
		{
			return DataSource == null || BindingContext == null ? null : (CurrencyManager) BindingContext[DataSource, DataMember];
		}

		internal void sortRows(string a_sort)
		{
			CurrencyManager manager = rowManager();
			DataView rows = manager == null ? null : manager.List as DataView;
			if (rows != null)
			{
				rows.Sort = a_sort;
			}
		}

		/// <summary>
		/// Starts a new record of the bound list, with the columns' default values, and makes its
		/// first shown cell current; the table takes it (and checks its constraints) when the row
		/// is left.
		/// </summary>
		private void addNewRow()
		{
			CurrencyManager manager = rowManager();
			manager.AddNew();
			DataRowView item = (DataRowView) manager.Current;
			newRow = item.Row;
			foreach (GridEXColumn col in rootTable.Columns)
			{
				if (col.DefaultValue != null)
				{
					item[col.DataMember] = col.DefaultValue;
				}
			}
			newRowEdited = false;
			foreach (DataGridViewRow row in Rows)
			{
				if (isNewRow(row.Index))
				{
					foreach (DataGridViewCell cell in row.Cells)
					{
						if (cell.Visible)
						{
							CurrentCell = cell;
							break;
						}
					}
				}
			}
		}

		private bool isNewRow(int a_position)
		{
			DataRowView item = Rows[a_position].DataBoundItem as DataRowView;
			return newRow != null && item != null && item.Row == newRow;
		}

		/// <summary>
		/// Going to another row drops a new record none of whose cells was edited, and has the
		/// table take an edited one: a record the table refuses (a missing key) is shown and kept
		/// current.
		/// </summary>
		protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
		{
			if (newRow != null && CurrentRow != null && isNewRow(CurrentRow.Index) && rowIndex != CurrentRow.Index)
			{
				if (! newRowEdited)
				{
					newRow = null;
					rowManager().CancelCurrentEdit();
				}
				else
				{
					try
					{
						endCurrentEdit(rowManager());
					}
					catch (Exception ex)
					{
						MessageBox.Show(FindForm(), ex.Message);
						return false;
					}
				}
			}
			return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
		}

		/// <summary>
		/// Leaving the grid (a toolbar action moves the focus away first) has the table take an
		/// edited new record too; a record the table refuses keeps the focus in the grid.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if (newRow != null && newRowEdited)
			{
				try
				{
					endCurrentEdit(rowManager());
					newRow = null;
				}
				catch (Exception ex)
				{
					MessageBox.Show(FindForm(), ex.Message);
					e.Cancel = true;
				}
			}
			base.OnValidating(e);
		}

		protected override void OnRowEnter(DataGridViewCellEventArgs e)
		{
			base.OnRowEnter(e);
			if (newRow != null && ! isNewRow(e.RowIndex))
			{
				newRow = null;
			}
		}

		/// <summary>
		/// The positions of the rows with a selected cell, in order.
		/// </summary>
		internal ArrayList selectedPositions()
		{
			SortedList positions = new SortedList();
			foreach (DataGridViewCell cell in SelectedCells)
			{
				positions[cell.RowIndex] = null;
			}
			foreach (DataGridViewRow row in SelectedRows)
			{
				positions[row.Index] = null;
			}
			return new ArrayList(positions.Keys);
		}

		/// <summary>
		/// Where the mouse pointer is now.
		/// </summary>
		public GridArea HitTest()
		{
			Point point = PointToClient(Control.MousePosition);
			HitTestInfo hit = HitTest(point.X, point.Y);
			if (hit.Type == DataGridViewHitTestType.Cell)
			{
				return onButton(hit.ColumnIndex, point.X - hit.ColumnX) ? GridArea.ColumnButton : GridArea.Cell;
			}
			return hit.Type == DataGridViewHitTestType.None ? GridArea.EmptyRow : GridArea.Nothing;
		}

		/// <summary>
		/// The position of the record at the point; -1 when there is none.
		/// </summary>
		public int RowPositionFromPoint(int a_x, int a_y)
		{
			return HitTest(a_x, a_y).RowIndex;
		}

		public GridEXColumn ColumnFromPoint(int a_x, int a_y)
		{
			return column(HitTest(a_x, a_y).ColumnIndex);
		}

		/// <summary>
		/// A small window listing the columns; checking one shows it, unchecking hides it.
		/// </summary>
		public void ShowFieldChooser(Form a_owner, string a_title)
		{
			Form chooser = new Form();
			CheckedListBox list = new CheckedListBox();
			chooser.Text = a_title;
			chooser.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			list.Dock = DockStyle.Fill;
			list.CheckOnClick = true;
			foreach (GridEXColumn col in rootTable.Columns)
			{
				list.Items.Add(col.Caption == null ? col.Key : col.Caption, col.Visible);
			}
			list.ItemCheck += delegate(object a_sender, ItemCheckEventArgs a_e)
			{
				rootTable.Columns[a_e.Index].Visible = a_e.NewValue == CheckState.Checked;
			};
			chooser.Controls.Add(list);
			chooser.Show(a_owner);
		}

		#endregion

		#region events

		protected virtual void OnDeletingRecords(CancelEventArgs e)
		{
			if (DeletingRecords != null)
			{
				DeletingRecords(this, e);
			}
		}

		protected virtual void OnEditingCell(EditingCellEventArgs e)
		{
			if (EditingCell != null)
			{
				EditingCell(this, e);
			}
		}

		protected virtual void OnUpdatingCell(UpdatingCellEventArgs e)
		{
			if (UpdatingCell != null)
			{
				UpdatingCell(this, e);
			}
		}

		protected virtual void OnLinkClicked(ColumnActionEventArgs e)
		{
			if (LinkClicked != null)
			{
				LinkClicked(this, e);
			}
		}

		protected virtual void OnColumnButtonClick(ColumnActionEventArgs e)
		{
			if (ColumnButtonClick != null)
			{
				ColumnButtonClick(this, e);
			}
		}

		/// <summary>
		/// The value in a cell's editor changed.
		/// </summary>
		protected virtual void OnCellValueChanged(ColumnActionEventArgs e)
		{
			if (CellValueChanged != null)
			{
				CellValueChanged(this, e);
			}
		}

		/// <summary>
		/// A cell's value was written.
		/// </summary>
		protected virtual void OnCellUpdated(ColumnActionEventArgs e)
		{
			if (CellUpdated != null)
			{
				CellUpdated(this, e);
			}
		}

		/// <summary>
		/// An edit that a click on the current cell begins has the caret at the end of the text, so
		/// that what is typed is added to it; Mono's grid selects the text, so typing replaced it.
		/// </summary>
		public override bool BeginEdit(bool selectAll)
		{
			bool clicked = MouseButtons != MouseButtons.None;
			bool begun = base.BeginEdit(selectAll && ! clicked);
			TextBox box = EditingControl as TextBox;
			if (begun && clicked && box != null)
			{
				box.SelectionStart = box.TextLength;
			}
			return begun;
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			EditingCellEventArgs args = new EditingCellEventArgs(column(e.ColumnIndex));
			OnEditingCell(args);
			e.Cancel = args.Cancel;
			base.OnCellBeginEdit(e);
		}

		/// <summary>
		/// A typed text the column can't hold (a bad date, letters in a number) is refused with its
		/// reason; the editor stays open until it is mended or Escape gives the old value back.
		/// </summary>
		protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
		{
			base.OnDataError(false, e);
			MessageBox.Show(FindForm(), e.Exception.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			e.Cancel = true;
		}

		/// <summary>
		/// Raises UpdatingCell for an edited cell with the typed text parsed as the cell would (or the
		/// value member of the row picked in a drop-down); Cancel keeps the editor open.
		/// </summary>
		protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
		{
			if (IsCurrentCellInEditMode)
			{
				DataGridViewCell cell = CurrentCell;
				GridEXColumn col = column(e.ColumnIndex);
				ComboBox list = EditingControl as ComboBox;
				object value = e.FormattedValue;
				if (col.DropDown != null && list != null)
				{
					col.DropDown.selected = list.SelectedItem;
					value = list.SelectedItem == null ? cell.Value : col.DropDown.valueOf(list.SelectedItem);
				}
				else
				{
					try
					{
						value = cell.ParseFormattedValue(e.FormattedValue, cell.InheritedStyle, null, null);
					}
					catch (Exception)
					{
						// left as typed: writing it raises the grid's data error
					}
				}
				UpdatingCellEventArgs args = new UpdatingCellEventArgs(col, cell.Value, value);
				OnUpdatingCell(args);
				e.Cancel = args.Cancel;
				picked = ! args.Cancel && (list != null || ! object.Equals(args.Value, value));
				pickedValue = args.Value;
			}
			base.OnCellValidating(e);
		}

		/// <summary>
		/// After the DataGridView wrote the editor's text, writes the value UpdatingCell ended with
		/// where that differs: a value a handler put in place, or a drop-down row's value member.
		/// </summary>
		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			base.OnCellEndEdit(e);
			DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
			if (picked && ! object.Equals(cell.Value, pickedValue))
			{
				cell.Value = pickedValue;
			}
			picked = false;
		}

		protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
		{
			base.OnCellValueChanged(e);
			// Mono writes "" into a cell whose editor closes with nothing typed: that is no edit.
			if (e.RowIndex >= 0 && isNewRow(e.RowIndex) && Convert.ToString(Rows[e.RowIndex].Cells[e.ColumnIndex].Value) != "")
			{
				newRowEdited = true;
			}
			if (e.RowIndex >= 0 && column(e.ColumnIndex) != null)
			{
				OnCellUpdated(new ColumnActionEventArgs(column(e.ColumnIndex)));
			}
		}

		protected override void OnCellContentClick(DataGridViewCellEventArgs e)
		{
			base.OnCellContentClick(e);
			GridEXColumn col = column(e.ColumnIndex);
			if (e.RowIndex >= 0 && col != null && col.ColumnType == ColumnType.Link)
			{
				OnLinkClicked(new ColumnActionEventArgs(col));
			}
		}

		protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseClick(e);
			if (e.RowIndex >= 0 && onButton(e.ColumnIndex, e.X))
			{
				OnColumnButtonClick(new ColumnActionEventArgs(column(e.ColumnIndex)));
			}
			if (e.RowIndex >= 0 && e.Button == MouseButtons.Left)
			{
				toggleCheckBox(e.RowIndex, e.ColumnIndex);
			}
		}

		/// <summary>
		/// Switches a check box cell of a record between the column's true and false values, through
		/// the EditingCell and UpdatingCell events.
		/// </summary>
		private void toggleCheckBox(int a_row, int a_column)
		{
			GridEXColumn col = column(a_column);
			if (col == null || ! isCheckBox(col) || ReadOnly || ! col.Selectable || col.EditType == EditType.NoEdit)
			{
				return;
			}
			EditingCellEventArgs editing = new EditingCellEventArgs(col);
			OnEditingCell(editing);
			if (editing.Cancel)
			{
				return;
			}
			DataGridViewCell cell = Rows[a_row].Cells[a_column];
			object value = object.Equals(cell.Value, col.CheckBoxTrueValue) ? col.CheckBoxFalseValue : col.CheckBoxTrueValue;
			OnCellValueChanged(new ColumnActionEventArgs(col));
			UpdatingCellEventArgs updating = new UpdatingCellEventArgs(col, cell.Value, value);
			OnUpdatingCell(updating);
			if (! updating.Cancel)
			{
				cell.Value = updating.Value;
			}
		}

		/// <summary>
		/// Whether a point, a_x from the cell's left, is on the ellipsis button of the column.
		/// </summary>
		private bool onButton(int a_column, int a_x)
		{
			GridEXColumn col = column(a_column);
			return col != null && col.ButtonStyle == ButtonStyle.Ellipsis && a_x >= Columns[a_column].Width - BUTTON_WIDTH;
		}

		/// <summary>
		/// Draws the check box of a check box column, or the ellipsis button at the right of the cells
		/// of a column that has one.
		/// </summary>
		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			GridEXColumn col = column(e.ColumnIndex);
			if (e.RowIndex >= 0 && col != null && isCheckBox(col))
			{
				e.PaintBackground(e.ClipBounds, true);
				Rectangle box = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - 13) / 2, e.CellBounds.Y + (e.CellBounds.Height - 13) / 2, 13, 13);
				ControlPaint.DrawCheckBox(e.Graphics, box, object.Equals(e.Value, col.CheckBoxTrueValue) ? ButtonState.Checked : ButtonState.Normal);
				e.Handled = true;
			}
			else if (e.RowIndex >= 0 && col != null && col.ButtonStyle == ButtonStyle.Ellipsis)
			{
				e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
				Rectangle button = new Rectangle(e.CellBounds.Right - BUTTON_WIDTH, e.CellBounds.Top + 1, BUTTON_WIDTH - 1, e.CellBounds.Height - 3);
				ControlPaint.DrawButton(e.Graphics, button, ButtonState.Normal);
				TextRenderer.DrawText(e.Graphics, "...", Font, button, ForeColor);
				e.Handled = true;
			}
		}

		/// <summary>
		/// A drop-down column shows the display member of the list row whose value member is the
		/// value.
		/// </summary>
		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			base.OnCellFormatting(e);
			GridEXColumn col = column(e.ColumnIndex);
			if (e.RowIndex >= 0 && col != null && col.view is DataGridViewComboBoxColumn)
			{
				e.Value = col.DropDown.displayText(e.Value);
				e.FormattingApplied = true;
			}
		}

		private void editorTextChanged(object a_sender, EventArgs e)
		{
			OnCellValueChanged(new ColumnActionEventArgs(column(CurrentCell.ColumnIndex)));
		}

		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			base.OnEditingControlShowing(e);
			e.Control.TextChanged -= editorTextChanged;
			e.Control.TextChanged += editorTextChanged;
			TextBox box = e.Control as TextBox;
			if (box != null)
			{
				box.CharacterCasing = column(CurrentCell.ColumnIndex).CharacterCasing;
			}
		}

		/// <summary>
		/// Delete deletes the selected rows unless a handler took the key; Space switches a check box;
		/// Escape drops a new record; Down below the last row starts a new record; with
		/// EnterKeyBehavior None, Enter outside an editor reaches the KeyDown handlers and leaves the
		/// current cell where it was.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			DataGridViewCell current = IsCurrentCellInEditMode ? null : CurrentCell;
			if (e.KeyData == Keys.Delete && ! e.Handled)
			{
				Delete();
				e.Handled = true;
			}
			if (e.KeyData == Keys.Space && ! e.Handled && CurrentCell != null)
			{
				toggleCheckBox(CurrentCell.RowIndex, CurrentCell.ColumnIndex);
			}
			if (e.KeyData == Keys.Escape && ! e.Handled && current != null && newRow != null && isNewRow(current.RowIndex))
			{
				newRow = null;
				rowManager().CancelCurrentEdit();
				e.Handled = true;
			}
			if (e.KeyData == Keys.Down && ! e.Handled && AllowAddNew && ! ReadOnly && newRow == null && (CurrentRow == null || CurrentRow.Index == Rows.Count - 1))
			{
				addNewRow();
				e.Handled = true;
			}
			base.OnKeyDown(e);
			if (e.KeyData == Keys.Enter && EnterKeyBehavior == EnterKeyBehavior.None && current != null && current.DataGridView == this)
			{
				CurrentCell = current;
			}
		}

		/// <summary>
		/// A key that the open cell editor takes is offered to the controls around the grid first, so
		/// that the form's key preview (a screen's keys) sees it; Mono's grid keeps it from them.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			IDataGridViewEditingControl editor = EditingControl as IDataGridViewEditingControl;
			if (m.Msg == WM_KEYDOWN && editor != null && Parent != null && editor.EditingControlWantsInputKey((Keys) m.WParam.ToInt32() | ModifierKeys, false))
			{
				object[] args = { m };
				bool taken = (bool) typeof(Control).GetMethod("ProcessKeyPreview", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Parent, args);
				m = (Message) args[0];
				return taken;
			}
			return base.ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// Escape in a cell's editor gives the old value back and the keyboard focus to the grid, which
		/// Mono's grid leaves on the editor it removes.
		/// </summary>
		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			bool editing = IsCurrentCellInEditMode;
			bool taken = base.ProcessDataGridViewKey(e);
			if (editing && e.KeyCode == Keys.Escape && ! IsCurrentCellInEditMode)
			{
				Focus();
			}
			return taken;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (SearchColumn != null && ReadOnly && SearchColumn.Visible && ! Char.IsControl(e.KeyChar))
			{
				searchText = DateTime.Now.Subtract(searchTime).TotalSeconds < 1 ? searchText + e.KeyChar : e.KeyChar.ToString();
				searchTime = DateTime.Now;
				foreach (DataGridViewRow row in Rows)
				{
					DataGridViewCell cell = row.Cells[SearchColumn.view.Index];
					if (Convert.ToString(cell.FormattedValue).StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase))
					{
						CurrentCell = cell;
						break;
					}
				}
			}
		}

		#endregion
	}
}
