namespace lib.ui.control
{
	/// <summary>
	/// A group box that holds a set of radio buttons, one of which is checked.
	/// </summary>
	public class UIRadioGroupBox : UIGroupBox
	{
		public UIRadioGroupBox()
		{
		}
	}
}
