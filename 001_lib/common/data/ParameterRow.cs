using System;
using System.Collections;
using System.Data;
using System.Text;

namespace lib.data
{
	/// <summary>
	/// Named values handed to the server with a statement, lookup or control key. The names keep
	/// the order they were added in.
	/// </summary>
	[Serializable]
	public partial class ParameterRow
	{
		private ArrayList names=new ArrayList();
		private Hashtable values=new Hashtable();

		public ParameterRow()
		{
		}

		/// <summary>
		/// A ParameterRow of every column of a_row.
		/// </summary>
		public static ParameterRow createParameterRow(DataRow a_row)
		{
			ParameterRow param=new ParameterRow();
			foreach (DataColumn column in a_row.Table.Columns)
			{
				param.addParameter(column.ColumnName, a_row[column]);
			}
			return param;
		}

		public void addParameter(string a_name, object a_value)
		{
			if (!values.ContainsKey(a_name))
				names.Add(a_name);
			values[a_name]=a_value;
		}

		/// <summary>
		/// Adds every parameter of a_row; a null a_row adds nothing.
		/// </summary>
		public void addParameter(ParameterRow a_row)
		{
			if (a_row==null) return;
			foreach (string name in a_row.names)
			{
				addParameter(name, a_row.values[name]);
			}
		}

		public void addNullParameter(string a_name)
		{
			addParameter(a_name, DBNull.Value);
		}

		public void removeParameter(string a_name)
		{
			names.Remove(a_name);
			values.Remove(a_name);
		}

		public int getParameterCount()
		{
			return names.Count;
		}

		public IList getParameterNames()
		{
			return ArrayList.ReadOnly(names);
		}

		public bool containsParameter(string a_name)
		{
			return values.ContainsKey(a_name);
		}

		/// <summary>
		/// The value of the parameter; null when there is none of that name.
		/// </summary>
		public object this[string a_name]
		{
			get { return values[a_name]; }
		}

		public object getParameter(string a_name)
		{
			return values[a_name];
		}

		public string toDataString()
		{
			StringBuilder sb=new StringBuilder();
			foreach (string name in names)
			{
				object value=values[name];
				sb.Append("<").Append(name).Append(">");
				sb.Append(value is DateTime?((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff"):Convert.ToString(value));
				sb.Append("</").Append(name).Append(">");
			}
			return sb.ToString();
		}
	}
}
