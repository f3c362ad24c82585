// Stands in for the application server (not in this repository): its database, a DataSet read
// from the XML data file at start and held in memory, and its login sessions.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;

using lib.data;
using lib.exception;
using lib.info;
using lib.security;

namespace appserver
{
	/// <summary>
	/// The data file holds one element per row, one attribute per column. Its sys_table rows give
	/// a table's primary key (pk, comma list) and its typed or always-present columns (cols:
	/// name[:int|long|decimal|date], comma list); any other column is a string.
	/// Callers lock this object around each call.
	/// </summary>
	public class ServerData
	{
		public DataSet db;
		public DataTable sessions;
		private string backupDir;

		public ServerData(string a_data_file, string a_backup_dir)
		{
			backupDir=a_backup_dir;
			DataSet meta=new DataSet();
			meta.ReadXml(a_data_file);
			db=new DataSet(meta.DataSetName);
			DataTable defs=meta.Tables["sys_table"];
			foreach (DataRow def in defs.Rows)
			{
				DataTable tbl=db.Tables.Add(def["name"].ToString());
				foreach (string spec in def["cols"].ToString().Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] part=spec.Trim().Split(':');
					string kind=part.Length>1?part[1]:"";
					DataColumn col=tbl.Columns.Add(part[0], kind=="int"?typeof(int):kind=="long"?typeof(long):kind=="decimal"?typeof(decimal):kind=="date"?typeof(DateTime):typeof(string));
					col.ColumnMapping=MappingType.Attribute;
					if (kind=="date") col.DateTimeMode=DataSetDateTime.Unspecified;
				}
			}
			db.ReadXml(a_data_file, XmlReadMode.InferSchema);
			foreach (DataRow def in defs.Rows)
			{
				DataTable tbl=db.Tables[def["name"].ToString()];
				ArrayList pk=new ArrayList();
				foreach (string name in def["pk"].ToString().Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
					pk.Add(tbl.Columns[name.Trim()]);
				tbl.PrimaryKey=(DataColumn[])pk.ToArray(typeof(DataColumn));
			}
			db.AcceptChanges();
			sessions=new DataTable("session");
			foreach (string name in new string[]{"session_id", "user_code", "site_id", "station_id", "login_machine_ip", "hash_method", "status"})
				sessions.Columns.Add(name);
			sessions.Columns.Add("create_time", typeof(DateTime));
			sessions.Columns.Add("last_login_time", typeof(DateTime));
			sessions.PrimaryKey=new DataColumn[]{sessions.Columns["session_id"]};
		}

		public DataTable table(string a_name)
		{
			DataTable tbl=db.Tables[a_name];
			if (tbl==null) throw new AppException("Error.TableNotFound", a_name);
			return tbl;
		}

		/// <summary>
		/// a_expr (a DataTable filter) with each @name replaced by the literal of that parameter of
		/// a_row; a missing or empty parameter gives NULL.
		/// </summary>
		public static string expr(string a_expr, ParameterRow a_row)
		{
			if (a_expr==null) return null;
			return Regex.Replace(a_expr, "@(\\w+)", delegate(Match m)
			{
				object value=a_row==null?null:a_row.getParameter(m.Groups[1].Value);
				return literal(value);
			});
		}

		public static string literal(object a_value)
		{
			if (a_value==null || a_value==DBNull.Value) return "NULL";
			if (a_value is DateTime) return "#"+((DateTime)a_value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture)+"#";
			if (a_value is string || a_value is char || a_value is bool) return "'"+a_value.ToString().Replace("'", "''")+"'";
			return Convert.ToString(a_value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A copy of the rows of a_table that a_filter (with a_row's parameters) takes, sorted by
		/// a_sort.
		/// </summary>
		public DataTable select(string a_table, string a_filter, string a_sort, ParameterRow a_row)
		{
			DataTable tbl=table(a_table);
			return copyRows(tbl, tbl.Select(expr(a_filter, a_row), a_sort));
		}

		public static DataTable copyRows(DataTable a_table, DataRow[] a_rows)
		{
			DataTable result=a_table.Clone();
			foreach (DataRow row in a_rows) result.ImportRow(row);
			result.AcceptChanges();
			foreach (DataColumn col in result.Columns) col.ColumnMapping=MappingType.Element;
			return result;
		}

		public DataRow findRow(string a_table, string a_filter, ParameterRow a_row)
		{
			DataRow[] rows=table(a_table).Select(expr(a_filter, a_row));
			return rows.Length==0?null:rows[0];
		}

		/// <summary>
		/// Applies the added, changed and deleted rows of a_changes to the table of its name, each
		/// found by that table's primary key. Columns the table lacks are left out.
		/// </summary>
		public int applyChanges(DataTable a_changes)
		{
			DataTable tbl=table(a_changes.TableName);
			int count=0;
			foreach (DataRow row in a_changes.Select(null, null, DataViewRowState.Deleted))
			{
				find(tbl, row).Delete();
				count++;
			}
			foreach (DataRow row in a_changes.Select(null, null, DataViewRowState.ModifiedCurrent))
			{
				copyValues(row, find(tbl, row));
				count++;
			}
			foreach (DataRow row in a_changes.Select(null, null, DataViewRowState.Added))
			{
				DataRow newRow=tbl.NewRow();
				copyValues(row, newRow);
				tbl.Rows.Add(newRow);
				count++;
			}
			return count;
		}

		private static DataRow find(DataTable a_table, DataRow a_row)
		{
			DataColumn[] pk=a_table.PrimaryKey;
			if (pk.Length==0) throw new AppException("Error.NoPrimaryKey", a_table.TableName);
			object[] key=new object[pk.Length];
			for (int i=0; i<pk.Length; i++)
				key[i]=a_row[pk[i].ColumnName, DataRowVersion.Original];
			DataRow found=a_table.Rows.Find(key);
			if (found==null) throw new AppException("Error.RecordNotFound", a_table.TableName, string.Join(",", Array.ConvertAll(key, new Converter<object, string>(Convert.ToString))));
			return found;
		}

		private static void copyValues(DataRow a_src, DataRow a_dest)
		{
			foreach (DataColumn col in a_src.Table.Columns)
			{
				DataColumn dest=a_dest.Table.Columns[col.ColumnName];
				if (dest==null) continue;
				object value=a_src[col];
				a_dest[dest]=value==DBNull.Value?value:Convert.ChangeType(value, dest.DataType, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The logged-on session the current remote call comes from (the ClientSecuritySession in
		/// its call context).
		/// </summary>
		public DataRow currentSession()
		{
			ClientSecuritySession client=CallContext.GetData(AppInfo.SESSION_CONTEXT) as ClientSecuritySession;
			DataRow row=client==null?null:sessions.Rows.Find(client.session_id);
			if (row==null || row["status"].ToString()!="A") throw new AppException("Error.NotLoggedIn");
			return row;
		}

		/// <summary>
		/// Writes the data to a dated file in the backup folder and returns its path.
		/// </summary>
		public string backup()
		{
			Directory.CreateDirectory(backupDir);
			string path=Path.Combine(backupDir, db.DataSetName+"_"+DateTime.Now.ToString("yyyyMMdd_HHmmss_fff")+".xml");
			db.WriteXml(path);
			return path;
		}
	}
}
