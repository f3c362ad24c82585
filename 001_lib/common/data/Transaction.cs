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

		/// <summary>
		/// A DataSet whose row changes the server also records in its audit trail under the
		/// control key.
		/// </summary>
		[Serializable]
		public class AuditTrail
		{
			public string controlKey;
			public DataSet dataSet;
		}

		private ArrayList sqlStatements=new ArrayList();
		private ArrayList dataSets=new ArrayList();
		private ArrayList auditTrails=new ArrayList();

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

		public void addDataSetWithAuditTrail(string a_control_key, DataSet a_ds)
		{
			addDataSet(a_ds);
			AuditTrail trail=new AuditTrail();
			trail.controlKey=a_control_key;
			trail.dataSet=a_ds;
			auditTrails.Add(trail);
		}

		/// <summary>
		/// One transaction doing the work of a_trans in their order.
		/// </summary>
		public static Transaction mergeTransactions(Transaction[] a_trans)
		{
			Transaction result=new Transaction();
			foreach (Transaction tran in a_trans)
			{
				result.sqlStatements.AddRange(tran.sqlStatements);
				result.dataSets.AddRange(tran.dataSets);
				result.auditTrails.AddRange(tran.auditTrails);
			}
			return result;
		}

		public IList getSqlStatements()
		{
			return sqlStatements;
		}

		public IList getDataSets()
		{
			return dataSets;
		}

		public IList getAuditTrails()
		{
			return auditTrails;
		}
	}
}
