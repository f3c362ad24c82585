using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace lib.util
{
	public partial class Library
	{
		/// <summary>
		/// The text of a_value; null stays null.
		/// </summary>
		public static string toString(object a_value)
		{
			return a_value==null?null:a_value.ToString();
		}

		/// <summary>
		/// Whether the text of a_value is a date or time written exactly in a_format.
		/// </summary>
		public static bool isValidDateTimeFormat(object a_value, string a_format)
		{
			DateTime result;
			return DateTime.TryParseExact(toString(a_value), a_format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}

		/// <summary>
		/// Writes a_text to the file a_path, replacing what it held.
		/// </summary>
		public static void writeTextFile(string a_path, string a_text)
		{
			File.WriteAllText(a_path, a_text, Encoding.UTF8);
		}

		/// <summary>
		/// Enables or disables a_root and every control under it whose Tag is a_tag.
		/// </summary>
		public static void setControlsEnabled(Control a_root, string a_tag, bool a_enabled)
		{
			foreach (Control control in findControlsByTag(a_root, a_tag))
				control.Enabled=a_enabled;
		}
	}
}
