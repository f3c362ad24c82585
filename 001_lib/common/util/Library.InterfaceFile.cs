using System;
using System.IO;
using System.Text;

namespace lib.util
{
	/// <summary>
	/// Files and values for the interface-file screens.
	/// </summary>
	public partial class Library
	{
		public static byte[] readBinaryFile(string a_path)
		{
			return File.ReadAllBytes(a_path);
		}

		public static void writeBinaryFile(string a_path, byte[] a_data)
		{
			File.WriteAllBytes(a_path, a_data);
		}

		/// <summary>
		/// An empty value gives DateTime.MinValue, so it comes before any time.
		/// </summary>
		public static DateTime toDateTime(object a_value)
		{
			if (isEmpty(a_value)) return DateTime.MinValue;
			return Convert.ToDateTime(a_value);
		}

		/// <summary>
		/// Appends a_items to a_sb, a_separator between any two texts.
		/// </summary>
		public static StringBuilder joinString(StringBuilder a_sb, string a_separator, string[] a_items)
		{
			foreach (string item in a_items)
			{
				if (a_sb.Length>0) a_sb.Append(a_separator);
				a_sb.Append(item);
			}
			return a_sb;
		}
	}
}
