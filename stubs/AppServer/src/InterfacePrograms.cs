// Stands in for the application server's interface-file programs (not in this repository): the
// loaders that read an uploaded file into their table, and the writers that write a day's rows
// of a table to an export file, in the server's own files folder.
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;

using lib.data;
using lib.exception;
using lib.util;

namespace appserver
{
	public delegate string InterfaceProgram(ParameterRow a_param);

	/// <summary>
	/// Programs by name: a loader's name is its table of loaded lines. Callers lock the data.
	/// </summary>
	public class InterfacePrograms
	{
		public const string IMPORT="interface_file/import";
		public const string EXPORT="interface_file/export";
		private ServerData data;
		private Hashtable programs=new Hashtable();

		public InterfacePrograms(ServerData a_data)
		{
			data=a_data;
			programs["ifc_price"]=loader("ifc_price");
			programs["ifc_client"]=loader("ifc_client");
			programs["exp_trade"]=writer("trade", "trade_date");
			programs["exp_cash_move"]=writer("cash_move", "move_date");
		}

		/// <summary>
		/// a_name in a_folder of the files folder (appSetting filesDir, default "files" beside
		/// AppServer.exe).
		/// </summary>
		public static string path(string a_folder, string a_name)
		{
			return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["filesDir"]??"files"), Path.Combine(a_folder, a_name));
		}

		public string run(string a_program, ParameterRow a_param)
		{
			InterfaceProgram program=(InterfaceProgram)programs[a_program];
			if (program==null) throw new AppException("Error.ProgramNotFound", a_program);
			try
			{
				string result=program(a_param);
				data.db.AcceptChanges();
				return result;
			}
			catch
			{
				data.db.RejectChanges();
				throw;
			}
		}

		private static char separator(string a_file_type)
		{
			return a_file_type=="txt"?'\t':',';
		}

		/// <summary>
		/// Replaces the lines loaded for import type a_seq by the lines of a_file, one row each
		/// (seq, line_no, then the fields in column order), and stamps the type's upload_time.
		/// Returns the number of lines.
		/// </summary>
		private InterfaceProgram loader(string a_table)
		{
			return delegate(ParameterRow a_param)
			{
				string[] lines=File.ReadAllLines(path(IMPORT, a_param.getParameter("a_file").ToString()));
				char sep=separator(a_param.getParameter("a_upload_type").ToString());
				int seq=Library.toInt(a_param.getParameter("a_seq"));
				DataTable tbl=data.table(a_table);
				foreach (DataRow old in tbl.Select("seq="+seq)) old.Delete();
				tbl.AcceptChanges();
				int count=0;
				for (int i=0; i<lines.Length; i++)
				{
					if (lines[i].Trim().Length==0) continue;
					string[] fields=lines[i].Split(sep);
					DataRow row=tbl.NewRow();
					row["seq"]=seq;
					row["line_no"]=i+1;
					for (int f=0; f<fields.Length && f+2<tbl.Columns.Count; f++) row[f+2]=fields[f].Trim();
					tbl.Rows.Add(row);
					count++;
				}
				DataRow upload=data.table("ifc_upload").Rows.Find(seq);
				if (upload!=null) upload["upload_time"]=DateTime.Now;
				return count.ToString();
			};
		}

		/// <summary>
		/// Writes a_file to the export folder: a line of column names, then the rows of a_table
		/// whose a_date_column is a_date (yyyyMMdd) and whose columns equal each other non-empty
		/// parameter of the same name, fields split as a_export_type says. Returns the number of
		/// rows.
		/// </summary>
		private InterfaceProgram writer(string a_table, string a_date_column)
		{
			return delegate(ParameterRow a_param)
			{
				DataTable tbl=data.table(a_table);
				string filter="["+a_date_column+"]="+ServerData.literal(DateTime.ParseExact(a_param.getParameter("a_date").ToString(), "yyyyMMdd", CultureInfo.InvariantCulture));
				foreach (string name in a_param.getParameterNames())
				{
					if (tbl.Columns.Contains(name) && !Library.isEmpty(a_param.getParameter(name)))
						filter+=" and ["+name+"]="+ServerData.literal(a_param.getParameter(name));
				}
				DataRow[] rows=tbl.Select(filter, tbl.PrimaryKey[0].ColumnName);
				string sep=separator(a_param.getParameter("a_export_type").ToString()).ToString();
				string[] lines=new string[rows.Length+1];
				string[] fields=new string[tbl.Columns.Count];
				for (int c=0; c<fields.Length; c++) fields[c]=tbl.Columns[c].ColumnName;
				lines[0]=string.Join(sep, fields);
				for (int r=0; r<rows.Length; r++)
				{
					for (int c=0; c<fields.Length; c++)
					{
						object value=rows[r][c];
						fields[c]=value is DateTime?((DateTime)value).ToString("yyyyMMdd"):Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					lines[r+1]=string.Join(sep, fields);
				}
				string file=path(EXPORT, a_param.getParameter("a_file").ToString());
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllLines(file, lines);
				return rows.Length.ToString();
			};
		}
	}
}
