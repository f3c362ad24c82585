namespace lib.ui.control
{
	/// <summary>
	/// How a grid column's cells are edited and shown; None keeps the edit type of the column's
	/// data type.
	/// </summary>
	public enum UIGridColumnEditStyle
	{
		None,
		NoSelect,
		CheckBox,
		DropDownCombo,
		Lookup,
		TextBoxButton,
		LinkLabel,
		Image
	}

	public enum UIGridRowSelectionMode
	{
		SingleSelection,
		MultipleSelection
	}

	public enum UIGridCellSelectionMode
	{
		SingleCell,
		EntireRow
	}

	/// <summary>
	/// What Enter does in a grid: go to the next row, or nothing (the KeyDown handlers take it).
	/// </summary>
	public enum UIGridEnterKeyBehavior
	{
		NextRow,
		None
	}
}
