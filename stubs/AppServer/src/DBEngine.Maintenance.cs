// Stands in for the application server's audit trail (not in this repository): the row changes
// that a transaction sends with a control key are recorded in the audit_trail table.
using System;
using System.Data;

using lib.data;

namespace appserver
{
	public partial class DBEngine
	{
		/// <summary>
		/// One audit_trail row for each added (I), changed (U) or deleted (D) row of the audited
		/// DataSets: control key, table, the row's primary key values, the session's user and the
		/// time.
		/// </summary>
		private void writeAuditTrail(Transaction a_tran)
		{
			if (a_tran.getAuditTrails().Count==0) return;
			string user=data.currentSession()["user_code"].ToString();
			DateTime now=DateTime.Now;
			foreach (Transaction.AuditTrail trail in a_tran.getAuditTrails())
			{
				foreach (DataTable tbl in trail.dataSet.Tables)
				{
					DataColumn[] pk=data.table(tbl.TableName).PrimaryKey;
					foreach (DataRow row in tbl.Rows)
					{
						if (row.RowState==DataRowState.Unchanged) continue;
						DataRowVersion version=row.RowState==DataRowState.Deleted?DataRowVersion.Original:DataRowVersion.Current;
						string[] key=new string[pk.Length];
						for (int i=0; i<pk.Length; i++)
							key[i]=Convert.ToString(row[pk[i].ColumnName, version]);
						string action=row.RowState==DataRowState.Added?"I":row.RowState==DataRowState.Deleted?"D":"U";
						data.table("audit_trail").Rows.Add(trail.controlKey, tbl.TableName, action, string.Join(",", key), user, now);
					}
				}
			}
		}
	}
}
