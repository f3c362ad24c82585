using System;
using System.Collections;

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
	}
}
