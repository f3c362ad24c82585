using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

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
		/// a_template with every {format} made only of date and time pattern letters (such as
		/// {yyyyMMdd}) replaced by a_date in that format; other places stay.
		/// </summary>
		public static string convertTemplate(string a_template, DateTime a_date)
		{
			if (a_template==null) return null;
			return Regex.Replace(a_template, "\\{([yMdHhmsf_:. -]+)\\}", delegate(Match m)
			{
				return a_date.ToString(m.Groups[1].Value, CultureInfo.InvariantCulture);
			});
		}
	}
}
