using System;
using System.Collections;
using System.Globalization;

namespace lib.convert
{
	/// <summary>
	/// Fills the {Name} places of a template.
	/// </summary>
	public class TemplateConvertor
	{
		/// <summary>
		/// a_template with every {key} of a_values replaced by its value; other text stays.
		/// </summary>
		public static string convertTemplate(string a_template, IDictionary a_values)
		{
			if (a_template==null) return null;
			string text=a_template;
			foreach (DictionaryEntry entry in a_values)
			{
				text=text.Replace("{"+entry.Key+"}", Convert.ToString(entry.Value));
			}
			return text;
		}

		/// <summary>
		/// The date places a file name may hold, each a date format.
		/// </summary>
		private static readonly string[] DATE_FORMATS={"yyyyMMdd", "yyMMdd", "MMMyy"};

		/// <summary>
		/// a_template with {yyyyMMdd}, {yyMMdd} and {MMMyy} replaced by a_date in that format
		/// (month names in English); other text stays.
		/// </summary>
		public static string convertTemplate(string a_template, DateTime a_date)
		{
			Hashtable values=new Hashtable();
			foreach (string format in DATE_FORMATS)
			{
				values[format]=a_date.ToString(format, CultureInfo.InvariantCulture);
			}
			return convertTemplate(a_template, values);
		}
	}
}
