using System.IO;

namespace lib.icons
{
	/// <summary>
	/// Summary description for IIconLib.
	/// </summary>
	public interface IIconLib
	{
		/// <summary>
		/// Returns null when the icon is missing.
		/// </summary>
		Stream getIconFile(string a_file);
	}
}
