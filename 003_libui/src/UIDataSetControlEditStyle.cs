namespace lib.ui
{
	/// <summary>
	/// How UIDataSetControl treats its dataset: one master record (with its details), which it
	/// clears to a new row and can delete; or many master rows edited together (a list). Insert
	/// is a screen's own mode: the engine treats it like MultipleMasterRecord, and
	/// UIControlFormView enables Delete only once a record is opened.
	/// </summary>
	public enum UIDataSetControlEditStyle
	{
		SingleMasterRecord,
		MultipleMasterRecord,
		Insert
	}
}
