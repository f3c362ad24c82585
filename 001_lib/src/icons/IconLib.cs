/*
 * Returns an embedded resource stream from the assembly that contains this class, naming it by the
 * class namespace plus the given file name; an unknown name yields null rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
using lib.util;

namespace lib.icons
{
	/// <summary>
	/// Summary description for IconLib.
	/// </summary>
	public class IconLib:IIconLib
	{
		public IconLib()
		{
		}

		private void debugOut(Object a_msg, params Object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		public Stream getIconFile(string a_file)
		{
			Assembly asm=this.GetType().Assembly;
			Stream stream=asm.GetManifestResourceStream(this.GetType().Namespace + "." + a_file);
			return stream;
		}
	}
}
