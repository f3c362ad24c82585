using lib.icons;

namespace mts.icons
{
	/// <summary>
	/// The icons of the program, embedded in mts.exe as mts.icons.&lt;name&gt;.
	/// </summary>
	public class MTSIconLib : IconLib
	{
		public MTSIconLib()
		{
		}
	}
}
