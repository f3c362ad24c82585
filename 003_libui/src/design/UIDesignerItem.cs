namespace lib.ui.design
{
	/// <summary>
	/// A control on a UIDesignerView's surface whose place, size and visibility the view records
	/// and restores; initDraggingItem readies it for the mouse once it is in its parent.
	/// </summary>
	public interface UIDesignerItem
	{
		void initDraggingItem();
	}
}
