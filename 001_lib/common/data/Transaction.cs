using System;
using System.Collections;
using System.Data;

namespace lib.data
{
	/// <summary>
	/// The work that IDBEngine.executeTransaction does in one go: first the named statements with
	/// their parameters, in the order they were added, then the row changes of each DataSet.
	/// </summary>
	[Serializable]
	public class Transaction
	{
		[Serializable]
		public class SqlStatement
		{
			public string sqlKey;
			public ParameterRow parameterRow;
		}

		private ArrayList sqlStatements=new ArrayList();
		private ArrayList dataSets=new ArrayList();

		public Transaction()
		{
		}

		public void addSqlStatement(string a_sql_key, ParameterRow a_row)
		{
			SqlStatement stmt=new SqlStatement();
			stmt.sqlKey=a_sql_key;
			stmt.parameterRow=a_row;
			sqlStatements.Add(stmt);
		}

		public void addDataSet(DataSet a_ds)
		{
			dataSets.Add(a_ds);
		}

		public IList getSqlStatements()
		{
			return sqlStatements;
		}

		public IList getDataSets()
		{
			return dataSets;
		}
	}
}
