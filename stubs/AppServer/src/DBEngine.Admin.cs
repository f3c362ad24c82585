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
		/// a_ds (the tables of the control's control_table rows in seq order) with the joins of
		/// those rows: a join "table:key:column" adds that column of table to the row's table,
		/// each row getting the value of the table's row whose key equals its own.
		/// </summary>
		private DataSet joinColumns(string a_control_key, DataSet a_ds)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_control_key);
			DataTable defs=data.select("control_table", "control_key=@key", "seq", p);
			for (int i=0; i<defs.Rows.Count; i++)
			{
				string join=defs.Rows[i]["join"].ToString();
				if (Library.isEmpty(join)) continue;
				string[] part=join.Split(':');
				DataTable tbl=a_ds.Tables[i];
				tbl.Columns.Add(part[2], data.table(part[0]).Columns[part[2]].DataType);
				foreach (DataRow row in tbl.Rows)
				{
					ParameterRow k=new ParameterRow();
					k.addParameter("key", row[part[1]]);
					DataRow found=data.findRow(part[0], "["+part[1]+"]=@key", k);
					if (found!=null) row[part[2]]=found[part[2]];
				}
				tbl.AcceptChanges();
			}
			return a_ds;
		}
	}
}
