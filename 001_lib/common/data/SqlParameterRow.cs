using System;
using System.Collections;
using System.Text;

namespace lib.data
{
	/// <summary>
	/// What the server puts into the text of a named statement or lookup: named replacements (a
	/// table name, a lookup sub key) and how a lookup's ParameterRow becomes its condition.
	/// </summary>
	[Serializable]
	public class SqlParameterRow
	{
		public enum LookupGenerateMode
		{
			EQUAL_AND,
			LIKE_AND
		}

		private ArrayList names=new ArrayList();
		private Hashtable values=new Hashtable();
		public LookupGenerateMode lookupGenerateMode=LookupGenerateMode.EQUAL_AND;

		public SqlParameterRow()
		{
		}

		public void addSqlReplaceParameter(string a_name, string a_value)
		{
			if (!values.ContainsKey(a_name))
				names.Add(a_name);
			values[a_name]=a_value;
		}

		public string getSqlReplaceParameter(string a_name)
		{
			return (string)values[a_name];
		}

		public string toDataString()
		{
			StringBuilder sb=new StringBuilder("<mode>"+lookupGenerateMode+"</mode>");
			foreach (string name in names)
			{
				sb.Append("<").Append(name).Append(">").Append(values[name]).Append("</").Append(name).Append(">");
			}
			return sb.ToString();
		}
	}
}
