// Stands in for the application server's DB engine (not in this repository): a control table's
// column taken from another table, as the user and user group screens show the names of the
// groups and users their member rows name.
using System.Data;

using lib.data;
using lib.util;

namespace appserver
{
	public partial class DBEngine
	{
		/// <summary>
		/// a_join "table:key:column" (none when empty) adds that column of table to a_table,
		/// each row getting the value of the table's row whose key equals its own.
		/// </summary>
		private void joinColumn(DataTable a_table, string a_join)
		{
			if (Library.isEmpty(a_join)) return;
			string[] part=a_join.Split(':');
			a_table.Columns.Add(part[2], data.table(part[0]).Columns[part[2]].DataType);
			foreach (DataRow row in a_table.Rows)
			{
				ParameterRow p=new ParameterRow();
				p.addParameter("key", row[part[1]]);
				DataRow found=data.findRow(part[0], "["+part[1]+"]=@key", p);
				if (found!=null) row[part[2]]=found[part[2]];
			}
			a_table.AcceptChanges();
		}
	}
}
