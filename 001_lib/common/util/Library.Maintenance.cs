using System;
using System.Data;

namespace lib.util
{
	public partial class Library
	{
		/// <summary>
		/// Copies into a_dest the value of each column of a_src that a_dest's table also has.
		/// </summary>
		public static void copyDataRow(DataRow a_src, DataRow a_dest)
		{
			foreach (DataColumn col in a_src.Table.Columns)
			{
				if (a_dest.Table.Columns.Contains(col.ColumnName))
					a_dest[col.ColumnName]=a_src[col];
			}
		}

		/// <summary>
		/// Stamps the rows to be saved: added rows get create_user and create_time, added and
		/// changed rows update_user and update_time, in the tables that have those columns.
		/// </summary>
		public static void setSysColumnValues(DataSet a_ds, string a_user, DateTime a_now)
		{
			foreach (DataTable tbl in a_ds.Tables)
			{
				foreach (DataRow row in tbl.Select(null, null, DataViewRowState.Added|DataViewRowState.ModifiedCurrent))
				{
					if (row.RowState==DataRowState.Added)
					{
						if (tbl.Columns.Contains("create_user")) row["create_user"]=a_user;
						if (tbl.Columns.Contains("create_time")) row["create_time"]=a_now;
					}
					if (tbl.Columns.Contains("update_user")) row["update_user"]=a_user;
					if (tbl.Columns.Contains("update_time")) row["update_time"]=a_now;
				}
			}
		}
	}
}
