/*
 * Declares the handler signatures for button, control and menu-item component collection events,
 * each with its own argument type.
 */
namespace lib.ui.collection
{
	public delegate void ButtonComponentCollectionEventHandler(object sender, ButtonComponentCollectionEventArgs e);

	public delegate void ControlComponentCollectionEventHandler(object sender, ControlComponentCollectionEventArgs e);

	public delegate void MenuItemComponentCollectionEventHandler(object sender, MenuItemComponentCollectionEventArgs e);
}
