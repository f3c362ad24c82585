// Stands in for the Janus GridEX controls: the enums, event arguments and style holders that the
// client's grids and combos name.
using System;
using System.ComponentModel;

namespace Janus.Windows.GridEX
{
	public enum NewRowPosition { BottomRow }
	public enum FilterMode { None, Automatic }
	public enum EditType { Default, NoEdit, TextBox, CalendarCombo, DateTimePicker, CheckBox, DropDown }
	public enum ColumnType { Text, CheckBox, Link, Image }
	public enum ButtonStyle { NoButton, Ellipsis }
	public enum RowType { Record }
	public enum GridArea { Nothing, Cell, ColumnButton, EmptyRow }
	public enum SortOrder { Ascending, Descending }
	public enum SelectionMode { SingleSelection, MultipleSelection }
	public enum CellSelectionMode { SingleCell, EntireRow }
	public enum EnterKeyBehavior { NextRow, None }
	public enum ButtonAppearance { Regular }
	public enum ImageVerticalAlignment { Center, Bottom }
	public enum ComboStyle { Combo, DropDown }

	/// <summary>
	/// The look of the buttons of a grid's editors or of a combo; kept as set.
	/// </summary>
	public class ControlStyle
	{
		public ButtonAppearance ButtonAppearance { get; set; }
	}

	public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);
	public delegate void EditingCellEventHandler(object sender, EditingCellEventArgs e);
	public delegate void UpdatingCellEventHandler(object sender, UpdatingCellEventArgs e);

	public class ColumnActionEventArgs : EventArgs
	{
		GridEXColumn column;

		public ColumnActionEventArgs(GridEXColumn a_column)
		{
			column = a_column;
		}

		public GridEXColumn Column
		{
			get { return column; }
		}
	}

	/// <summary>
	/// Raised before a cell's editor opens; Cancel keeps the cell closed.
	/// </summary>
	public class EditingCellEventArgs : CancelEventArgs
	{
		GridEXColumn column;

		public EditingCellEventArgs(GridEXColumn a_column)
		{
			column = a_column;
		}

		public GridEXColumn Column
		{
			get { return column; }
		}
	}

	/// <summary>
	/// Raised before an edited value is written: Value may be replaced, Cancel keeps the editor open.
	/// </summary>
	public class UpdatingCellEventArgs : CancelEventArgs
	{
		GridEXColumn column;
		object initialValue;

		public UpdatingCellEventArgs(GridEXColumn a_column, object a_initial_value, object a_value)
		{
			column = a_column;
			initialValue = a_initial_value;
			Value = a_value;
		}

		public GridEXColumn Column
		{
			get { return column; }
		}

		public object InitialValue
		{
			get { return initialValue; }
		}

		public object Value { get; set; }
	}
}
