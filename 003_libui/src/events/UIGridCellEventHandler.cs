namespace lib.ui.events
{
	/// <summary>
	/// Handles a cell event of a grid column (UIGridColumnStyle).
	/// </summary>
	public delegate void UIGridCellEventHandler(object sender, UIGridCellEventArgs e);

	/// <summary>
	/// Handles the choice of a lookup row, after it was taken.
	/// </summary>
	public delegate void LookupValueChangedEventHandler(object sender, LookupValueChangedEventArgs e);

	/// <summary>
	/// Handles the choice of a lookup row, before it is taken.
	/// </summary>
	public delegate void LookupValueChangingEventHandler(object sender, LookupValueChangingEventArgs e);
}
