using System;
using System.Data;

namespace lib.data
{
	public partial class ParameterRow
	{
		/// <summary>
		/// A ParameterRow of the columns of a_row named in a_columns (a comma list); their current
		/// values when a_current, else their original ones.
		/// </summary>
		public static ParameterRow createParameterRow(DataRow a_row, string a_columns, bool a_current)
		{
			ParameterRow param=new ParameterRow();
			foreach (string name in a_columns.Split(','))
			{
				param.addParameter(name.Trim(), a_row[name.Trim(), a_current?DataRowVersion.Current:DataRowVersion.Original]);
			}
			return param;
		}

		public static ParameterRow createParameterRow(DataRow a_row, bool a_current)
		{
			ParameterRow param=new ParameterRow();
			foreach (DataColumn column in a_row.Table.Columns)
			{
				param.addParameter(column.ColumnName, a_row[column, a_current?DataRowVersion.Current:DataRowVersion.Original]);
			}
			return param;
		}
	}
}
