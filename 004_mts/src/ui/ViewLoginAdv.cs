using lib.ui.appform;

namespace mts.ui
{
	/// <summary>
	/// The program's login screen.
	/// </summary>
	public class ViewLoginAdv : UIViewLogin
	{
		public ViewLoginAdv()
		{
		}
	}
}
