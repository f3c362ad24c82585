// Stands in for the application server's interface-file statements (not in this repository):
// setting columns of the import and export types, counting and processing the loaded records,
// and the export that the server writes into its own folder.
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using lib.data;
using lib.exception;
using lib.util;

namespace appserver
{
	public partial class DBEngine
	{
		/// <summary>
		/// A statement that sets the columns a_columns (comma list) to the parameters of the same
		/// names on the rows of a_table that a_filter takes.
		/// </summary>
		private StatementHandler setColumns(string a_table, string a_filter, string a_columns)
		{
			return delegate(ParameterRow a_row)
			{
				DataTable tbl=data.table(a_table);
				DataRow[] rows=tbl.Select(ServerData.expr(a_filter, a_row));
				foreach (DataRow row in rows)
				{
					foreach (string name in a_columns.Split(','))
					{
						object value=a_row.getParameter(name);
						row[name]=Library.isEmpty(value)?DBNull.Value:Convert.ChangeType(value, tbl.Columns[name].DataType, CultureInfo.InvariantCulture);
					}
				}
				return rows.Length;
			};
		}

		/// <summary>
		/// cnt: the number of loaded lines in the table table_name.
		/// </summary>
		private DataTable uploadCount(ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			DataTable result=new DataTable("count");
			result.Columns.Add("cnt", typeof(int));
			result.Rows.Add(data.table(a_sql_param.getSqlReplaceParameter("table_name")).Rows.Count);
			return result;
		}

		/// <summary>
		/// Processes the records of import type seq, whose program is table_name: a record that
		/// fails its check gives a row (sortorder its line or cash movement number, error_msg);
		/// the others are applied. With ignore_error N, any failing record rejects them all and a
		/// row of sortorder -1 says so; otherwise a row of sortorder 0 counts them and the type's
		/// process_time is stamped. The outcome is logged.
		/// </summary>
		private DataTable processUpload(ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			string program=a_sql_param.getSqlReplaceParameter("table_name");
			int seq=Library.toInt(a_row.getParameter("seq"));
			DataRow type=data.table("ifc_upload").Rows.Find(seq);
			DataRow[] records=program=="ifc_cash_balance"?data.table("cash_move").Select(null, "move_id"):data.table(program).Select("seq="+seq, "line_no");
			DataTable result=new DataTable("result");
			result.Columns.Add("sortorder", typeof(int));
			result.Columns.Add("error_msg");
			try
			{
				bool[] good=new bool[records.Length];
				int errors=0;
				for (int i=0; i<records.Length; i++)
				{
					string error=checkRecord(program, records[i]);
					good[i]=error==null;
					if (good[i]) continue;
					bool loaded=records[i].Table.Columns.Contains("line_no");
					int line=(int)records[i][loaded?"line_no":"move_id"];
					result.Rows.Add(line, (loaded?"Line ":"Cash movement ")+line+": "+error);
					errors++;
				}
				int done=0;
				string summary;
				if (errors>0 && a_row.getParameter("ignore_error").ToString()=="N")
				{
					summary="Nothing processed: "+errors+" record(s) with errors";
					result.Rows.Add(-1, summary);
				}
				else
				{
					if (program=="ifc_cash_balance")
						foreach (DataRow balance in data.table("cash_balance").Select()) balance.Delete();
					for (int i=0; i<records.Length; i++)
					{
						if (!good[i]) continue;
						applyRecord(program, records[i]);
						done++;
					}
					summary=done+" record(s) processed, "+errors+" with errors";
					result.Rows.Add(0, summary);
					if (type!=null) type["process_time"]=DateTime.Now;
				}
				DataTable log=data.table("ifc_log");
				object last=log.Compute("max(log_id)", null);
				log.Rows.Add(new object[]{Library.toInt(last)+1, DateTime.Today, DateTime.Now, a_row.getParameter("user"), seq, (type==null?program:type["upload_name"])+": "+summary, done});
				data.db.AcceptChanges();
				return result;
			}
			catch
			{
				data.db.RejectChanges();
				throw;
			}
		}

		/// <summary>
		/// Why a_rec can't be processed by a_program, or null.
		/// </summary>
		private string checkRecord(string a_program, DataRow a_rec)
		{
			DateTime date;
			decimal price;
			switch (a_program)
			{
				case "ifc_price":
					if (Library.isEmpty(a_rec["instrument"])) return "no instrument";
					if (!DateTime.TryParseExact(a_rec["price_date"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return "bad date '"+a_rec["price_date"]+"'";
					if (!decimal.TryParse(a_rec["close_price"].ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out price) || price<=0) return "bad price '"+a_rec["close_price"]+"'";
					return null;
				case "ifc_client":
					if (Library.isEmpty(a_rec["client_code"])) return "no client code";
					if (Library.isEmpty(a_rec["name"])) return "no name";
					goto case "ifc_cash_balance";
				case "ifc_cash_balance":
					if (data.table("currency").Rows.Find(a_rec["ccy"])==null) return "unknown currency '"+a_rec["ccy"]+"'";
					return null;
			}
			throw new AppException("Error.ProgramNotFound", a_program);
		}

		private void applyRecord(string a_program, DataRow a_rec)
		{
			switch (a_program)
			{
				case "ifc_price":
					DateTime date=DateTime.ParseExact(a_rec["price_date"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
					setRow("price", new object[]{a_rec["instrument"], date}, "close_price", decimal.Parse(a_rec["close_price"].ToString(), CultureInfo.InvariantCulture));
					break;
				case "ifc_client":
					setRow("client", new object[]{a_rec["client_code"]}, "name", a_rec["name"]);
					setRow("client", new object[]{a_rec["client_code"]}, "ccy", a_rec["ccy"]);
					break;
				case "ifc_cash_balance":
					DataRow balance=setRow("cash_balance", new object[]{a_rec["client_code"], a_rec["ccy"]}, "as_of", DateTime.Today);
					balance["balance"]=Library.toDecimal(balance["balance"])+(decimal)a_rec["amount"];
					break;
			}
		}

		/// <summary>
		/// Sets a_column of the row of a_table with primary key a_key, added when missing.
		/// </summary>
		private DataRow setRow(string a_table, object[] a_key, string a_column, object a_value)
		{
			DataTable tbl=data.table(a_table);
			DataRow row=tbl.Rows.Find(a_key);
			if (row==null)
			{
				row=tbl.NewRow();
				for (int i=0; i<a_key.Length; i++) row[tbl.PrimaryKey[i]]=a_key[i];
				tbl.Rows.Add(row);
			}
			row[a_column]=a_value;
			return row;
		}

		/// <summary>
		/// Runs the writer download_program for tradedate into the server's export folder
		/// (download_program_yyyyMMdd.txt); file: that file's name.
		/// </summary>
		private DataTable runExport(ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			string program=a_sql_param.getSqlReplaceParameter("download_program");
			string date=((DateTime)a_row.getParameter("tradedate")).ToString("yyyyMMdd");
			ParameterRow param=new ParameterRow();
			param.addParameter("a_date", date);
			param.addParameter("a_export_type", "txt");
			param.addParameter("a_file", program+"_"+date+".txt");
			new InterfacePrograms(data).run(program, param);
			DataTable result=new DataTable("result");
			result.Columns.Add("file");
			result.Rows.Add(param.getParameter("a_file"));
			return result;
		}
	}
}
