using System.Data;

namespace lib.util
{
	public partial class Library
	{
		/// <summary>
		/// Writes each column's name and value of a_row to the debug output.
		/// </summary>
		public static void displayAllValues(DataRow a_row)
		{
			foreach (DataColumn column in a_row.Table.Columns)
			{
				debugOut("Library", "{0}.{1} = {2}", a_row.Table.TableName, column.ColumnName, a_row[column]);
			}
		}

		/// <summary>
		/// Deletes from a_source the rows whose a_key_col value is the a_key_col value of a row of
		/// a_dest.
		/// </summary>
		public static void removeDataRow(DataTable a_source, DataTable a_dest, string a_key_col)
		{
			foreach (DataRow dest in a_dest.Select())
			{
				foreach (DataRow row in a_source.Select())
				{
					if (object.Equals(row[a_key_col], dest[a_key_col]))
						row.Delete();
				}
			}
		}
	}
}
