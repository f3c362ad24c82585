/*
 * One aggregate mode, Sum, and the aggregate-calculation event's handler type.
 */
namespace lib.ui.appform
{
	public enum UIControlTableAggregateMode
	{
		Sum
	}

	public delegate void UIControlCalcAggregateEventHandler(object sender, UIControlCalcAggregateEventArgs e);
}
