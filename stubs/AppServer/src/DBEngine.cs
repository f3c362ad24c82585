// Stands in for the application server's DB engine (not in this repository): named statements,
// lookups, control data sets and transactions over the tables of the data file.
using System;
using System.Collections;
using System.Data;
using System.Threading;

using lib.data;
using lib.exception;
using lib.service;
using lib.util;

namespace appserver
{
	public delegate DataTable QueryHandler(ParameterRow a_row, SqlParameterRow a_sql_param);
	public delegate int StatementHandler(ParameterRow a_row);

	/// <summary>
	/// Each named key is a handler in queries (retrieveTable) or statements (executeTransaction);
	/// DBEngine.Keys.cs registers them.
	/// </summary>
	public partial class DBEngine : MarshalByRefObject, IDBEngine
	{
		private ServerData data;
		private Hashtable queries=new Hashtable();
		private Hashtable statements=new Hashtable();

		public DBEngine(ServerData a_data)
		{
			data=a_data;
			registerKeys();
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// a_key selects the rows of a_table that a_filter takes, sorted by a_sort.
		/// </summary>
		private void query(string a_key, string a_table, string a_filter, string a_sort)
		{
			queries[a_key]=(QueryHandler)delegate(ParameterRow a_row, SqlParameterRow a_sql_param)
			{
				return data.select(a_table, a_filter, a_sort, a_row);
			};
		}

		/// <summary>
		/// a_key deletes the rows of a_table that a_filter takes.
		/// </summary>
		private void delete(string a_key, string a_table, string a_filter)
		{
			statements[a_key]=(StatementHandler)delegate(ParameterRow a_row)
			{
				DataRow[] rows=data.table(a_table).Select(ServerData.expr(a_filter, a_row));
				foreach (DataRow row in rows) row.Delete();
				return rows.Length;
			};
		}

		private QueryHandler queryHandler(string a_key)
		{
			QueryHandler handler=(QueryHandler)queries[a_key];
			if (handler==null) throw new AppException("Error.SqlKeyNotFound", a_key);
			return handler;
		}

		/// <summary>
		/// The named statements in order, then the row changes of each DataSet; all or nothing.
		/// Returns the number of rows affected.
		/// </summary>
		public int executeTransaction(Transaction a_tran)
		{
			lock (data)
			{
				try
				{
					int count=0;
					foreach (Transaction.SqlStatement stmt in a_tran.getSqlStatements())
					{
						StatementHandler handler=(StatementHandler)statements[stmt.sqlKey];
						if (handler==null) throw new AppException("Error.SqlKeyNotFound", stmt.sqlKey);
						count+=handler(stmt.parameterRow);
					}
					foreach (DataSet ds in a_tran.getDataSets())
						foreach (DataTable tbl in ds.Tables)
							count+=data.applyChanges(tbl);
					writeAuditTrail(a_tran);
					data.db.AcceptChanges();
					return count;
				}
				catch
				{
					data.db.RejectChanges();
					throw;
				}
			}
		}

		public void executeTransactionAsync(Transaction a_tran)
		{
			ThreadPool.QueueUserWorkItem(delegate(object a_state)
			{
				try
				{
					executeTransaction(a_tran);
				}
				catch (Exception e)
				{
					Library.errHandle(this, e);
				}
			});
		}

		public DataTable retrieveTable(string a_key, ParameterRow a_row)
		{
			return retrieveTable(a_key, a_row, null, 0);
		}

		public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			return retrieveTable(a_key, a_row, a_sql_param, 0);
		}

		/// <summary>
		/// The rows of the named query; at most a_max_record of them when it is above 0.
		/// </summary>
		public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
		{
			lock (data)
			{
				DataTable result=queryHandler(a_key)(a_row, a_sql_param);
				while (a_max_record>0 && result.Rows.Count>a_max_record)
					result.Rows.RemoveAt(result.Rows.Count-1);
				result.AcceptChanges();
				return result;
			}
		}

		public DataTable retrieveTableSchema(string a_key)
		{
			return retrieveTableSchema(a_key, null);
		}

		public DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param)
		{
			lock (data)
			{
				return queryHandler(a_key)(new ParameterRow(), a_sql_param).Clone();
			}
		}

		public DateTime getSysDate()
		{
			return DateTime.Today;
		}

		public DateTime getSysDateTime()
		{
			return DateTime.Now;
		}

		public string newSeqGuid()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// A control (control rows: control_key, lookup_key, auto_key, auto_field, pk_fields,
		/// validation_rule) has one table per control_table row (control_key, seq, table_name,
		/// filter), the master first; the client reads lookup_key (a lookup to choose the record
		/// to open), auto_key (a C# expression of the sequence's next value id and the first row of
		/// each table) with auto_field (the column it fills when empty), and pk_fields (the master
		/// columns copied into new detail rows).
		/// </summary>
		private DataRow control(string a_control_key)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_control_key);
			DataRow row=data.findRow("control", "control_key=@key", p);
			if (row==null) throw new AppException("Error.ControlKeyNotFound", a_control_key);
			return row;
		}

		private DataSet controlDataSet(string a_control_key, ParameterRow a_row, bool a_with_rows)
		{
			control(a_control_key);
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_control_key);
			DataSet ds=new DataSet(a_control_key);
			foreach (DataRow def in data.select("control_table", "control_key=@key", "seq", p).Rows)
			{
				DataTable tbl=data.select(def["table_name"].ToString(), def["filter"].ToString(), null, a_row);
				// no key constraint: a new row gets its key (or an auto key) only when it is saved
				tbl.PrimaryKey=null;
				foreach (DataColumn col in tbl.Columns) col.AllowDBNull=true;
				ds.Tables.Add(a_with_rows?tbl:tbl.Clone());
			}
			return ds;
		}

		public DataSet initControlDataSet(string a_control_key)
		{
			lock (data)
			{
				return joinColumns(a_control_key, controlDataSet(a_control_key, null, false));
			}
		}

		public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row)
		{
			lock (data)
			{
				return joinColumns(a_control_key, controlDataSet(a_control_key, a_row, true));
			}
		}

		public string getControlValidationRule(string a_control_key)
		{
			lock (data)
			{
				return Library.toNonZeroLengthString(control(a_control_key)["validation_rule"].ToString());
			}
		}

		public DataTable retrieveControlMasterInfo(string a_control_key)
		{
			lock (data)
			{
				return ServerData.copyRows(data.table("control"), new DataRow[]{control(a_control_key)});
			}
		}

		/// <summary>
		/// A lookup (lookup_def rows: lookup_key, table_name, filter, columns, sort) keeps the rows
		/// of its table that its filter takes, the filter's @names coming from the
		/// SqlParameterRow's replace parameters (no filter when one is missing, so SYS_LOOKUP
		/// without a sub_key gives every row); then each non-empty parameter of a_row that names
		/// a column keeps the rows equal to it, or LIKE it with LIKE_AND. Only the columns named
		/// (all when empty) are returned.
		/// </summary>
		private DataTable lookup(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_lookup_key);
			DataRow def=data.findRow("lookup_def", "lookup_key=@key", p);
			if (def==null) throw new AppException("Error.LookupKeyNotFound", a_lookup_key);
			DataTable tbl=data.table(def["table_name"].ToString());
			ArrayList conds=new ArrayList();
			string filter=def["filter"].ToString();
			ParameterRow replace=new ParameterRow();
			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(filter, "@(\\w+)"))
			{
				string value=a_sql_param==null?null:a_sql_param.getSqlReplaceParameter(m.Groups[1].Value);
				if (value==null) filter="";
				replace.addParameter(m.Groups[1].Value, value);
			}
			if (filter.Length>0) conds.Add("("+ServerData.expr(filter, replace)+")");
			bool like=a_sql_param!=null && a_sql_param.lookupGenerateMode==SqlParameterRow.LookupGenerateMode.LIKE_AND;
			if (a_row!=null)
			{
				foreach (string name in a_row.getParameterNames())
				{
					object value=a_row.getParameter(name);
					if (!tbl.Columns.Contains(name) || Library.isEmpty(value)) continue;
					if (like)
						conds.Add("Convert(["+name+"], 'System.String') LIKE "+ServerData.literal("%"+value.ToString().Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]")+"%"));
					else
						conds.Add("["+name+"]="+ServerData.literal(value));
				}
			}
			DataView view=new DataView(tbl, string.Join(" and ", (string[])conds.ToArray(typeof(string))), def["sort"].ToString(), DataViewRowState.CurrentRows);
			string columns=def["columns"].ToString();
			DataTable result=Library.isEmpty(columns)?view.ToTable(a_lookup_key):view.ToTable(a_lookup_key, false, Array.ConvertAll(columns.Split(','), new Converter<string, string>(delegate(string s) { return s.Trim(); })));
			foreach (DataColumn col in result.Columns) col.ColumnMapping=MappingType.Element;
			return result;
		}

		public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			lock (data)
			{
				return lookup(a_lookup_key, a_row, a_sql_param);
			}
		}

		public DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param)
		{
			lock (data)
			{
				return lookup(a_lookup_key, null, a_sql_param).Clone();
			}
		}

		/// <summary>
		/// This server keeps no query cache, so there is nothing to remove.
		/// </summary>
		public void removeTableCache(string a_sql_key, ParameterRow a_row)
		{
		}

		/// <summary>
		/// The report_param rows (col_name, caption, data_type, default, chk_value, where_cond,
		/// hide) and report_sort rows (name, caption; null when none) of a_report_key in seq order;
		/// null for a report that has neither.
		/// </summary>
		public ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang)
		{
			lock (data)
			{
				ParameterRow p=new ParameterRow();
				p.addParameter("key", a_report_key);
				ReportCriteria criteria=new ReportCriteria();
				if (data.db.Tables.Contains("report_param"))
					criteria.reportParam=data.select("report_param", "report_key=@key", "seq", p);
				if (data.db.Tables.Contains("report_sort"))
				{
					criteria.reportSort=data.select("report_sort", "report_key=@key", "seq", p);
					// the client shows a sort's caption as it comes: in a_lang
					foreach (DataRow row in criteria.reportSort.Rows)
						row["caption"]=Library.getLocalizedString(a_lang, row["caption"].ToString());
				}
				if ((criteria.reportParam==null || criteria.reportParam.Rows.Count==0) && (criteria.reportSort==null || criteria.reportSort.Rows.Count==0))
					return null;
				// the client hides its sort choice only when there is no sort table
				if (criteria.reportSort!=null && criteria.reportSort.Rows.Count==0)
					criteria.reportSort=null;
				return criteria;
			}
		}

		public void backupDb()
		{
			lock (data)
			{
				Library.logMessage(this, "backup written to {0}", data.backup());
			}
		}
	}
}
