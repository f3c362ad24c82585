namespace lib.ui.control
{
	/// <summary>
	/// The extra buttons a form shows on its caption bar.
	/// </summary>
	public interface IUIFormButtonMenu
	{
		UIFormButtonsCollection Items { get; }
	}
}
