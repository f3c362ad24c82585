namespace lib.ui.control
{
	/// <summary>
	/// A control of the system's screens: the screen calls initializeUI once it is built, and the
	/// control then shows its texts in the current language and takes its settings.
	/// </summary>
	public interface UIControl
	{
		void initializeUI();
	}
}
