using System;
using System.Data;

namespace lib.data
{
	/// <summary>
	/// A control's validation rule, compiled on the client from the script the server keeps for
	/// the control; each check refuses a row by setting its RowError (UIDataSetControl throws the
	/// first one).
	/// </summary>
	public interface IDataTableValidator
	{
		void checkTable(DataTable a_table);
		void checkTableDelete(DataTable a_table);
	}
}
