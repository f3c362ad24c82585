// Stands in for the application server's list reports (not in this repository): the rows of a
// table that the report's criteria take, in the order of its sort, as text pages under its title
// and criteria.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;

using lib.data;
using lib.info;
using lib.util;

namespace appserver
{
	public partial class ReportService
	{
		private const int ROWS_A_PAGE=50;

		/// <summary>
		/// lib.report.RptFunctionList: the functions of the folder parent_code whose English name
		/// holds eng_name (any when empty).
		/// </summary>
		private ReportData functionList(ReportParam a_param)
		{
			ParameterRow p=a_param.reportParam;
			string filter="isnull(func_code,'')<>'' and parent_code=@parent_code";
			if (!Library.isEmpty(p.getParameter("eng_name")))
				filter+=" and eng_name LIKE "+ServerData.literal("%"+p.getParameter("eng_name").ToString().Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]")+"%");
			DataTable rows=data.select("function", filter, sort(a_param), p);
			rows.Columns.Add("name");
			string lang=a_param.reportLanguage??Library.LANG_ENG;
			foreach (DataRow row in rows.Rows)
				row["name"]=rows.Columns.Contains(lang+"_name") && !Library.isEmpty(row[lang+"_name"])?row[lang+"_name"]:row["eng_name"];
			return listReport(a_param, rows, new string[]{"func_code", "name", "func_class"}, new string[]{"=Code", "=Name", "=FunctionClass"});
		}

		/// <summary>
		/// lib.report.RptLoginSession: the sessions of site_id opened on login_date from from_time
		/// on, of user_code only when given.
		/// </summary>
		private ReportData loginSession(ReportParam a_param)
		{
			ParameterRow p=a_param.reportParam;
			DateTime from=Convert.ToDateTime(p.getParameter("login_date")).Date+DateTime.ParseExact(p.getParameter("from_time").ToString(), "HH:mm:ss", CultureInfo.InvariantCulture).TimeOfDay;
			ParameterRow q=new ParameterRow();
			q.addParameter("from", from);
			q.addParameter("to", from.Date.AddDays(1));
			q.addParameter("site_id", p.getParameter("site_id"));
			q.addParameter("user_code", p.getParameter("user_code"));
			string filter="create_time>=@from and create_time<@to and site_id=@site_id";
			if (!Library.isEmpty(p.getParameter("user_code"))) filter+=" and user_code=@user_code";
			DataTable rows=ServerData.copyRows(data.sessions, data.sessions.Select(ServerData.expr(filter, q), sort(a_param)));
			return listReport(a_param, rows, new string[]{"user_code", "station_id", "create_time", "status"}, new string[]{"=UserCode", "=Station", "=LoginTime", "=Status"});
		}

		/// <summary>
		/// The sort of a_param's report that its reportSortName names; its first sort when it
		/// names none of them.
		/// </summary>
		private string sort(ReportParam a_param)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_param.reportKey);
			DataTable sorts=data.select("report_sort", "report_key=@key", "seq", p);
			foreach (DataRow row in sorts.Rows)
				if (row["name"].ToString()==a_param.reportSortName) return a_param.reportSortName;
			return sorts.Rows.Count==0?null:sorts.Rows[0]["name"].ToString();
		}

		/// <summary>
		/// a_columns of a_rows under their captions, a page each ROWS_A_PAGE rows, each page
		/// headed by the title, the shown criteria and the page number; the rows of a_columns
		/// are the data the client may save as CSV.
		/// </summary>
		private ReportData listReport(ReportParam a_param, DataTable a_rows, string[] a_columns, string[] a_captions)
		{
			string lang=a_param.reportLanguage??Library.LANG_ENG;
			DataTable shown=a_rows.DefaultView.ToTable(a_rows.TableName, false, a_columns);
			string[][] cells=new string[shown.Rows.Count+1][];
			int[] widths=new int[a_columns.Length];
			for (int r=0; r<cells.Length; r++)
			{
				cells[r]=new string[a_columns.Length];
				for (int c=0; c<a_columns.Length; c++)
				{
					cells[r][c]=r==0?Library.getLocalizedString(lang, a_captions[c]):text(shown.Rows[r-1][c]);
					widths[c]=Math.Max(widths[c], cells[r][c].Length);
				}
			}
			StringBuilder head=new StringBuilder();
			head.AppendLine(a_param.reportTitle??a_param.reportKey);
			ParameterRow p=new ParameterRow();
			p.addParameter("key", a_param.reportKey);
			foreach (DataRow criterion in data.select("report_param", "report_key=@key and isnull(hide,'')<>'Y'", "seq", p).Rows)
				head.AppendLine(Library.getLocalizedString(lang, criterion["caption"].ToString())+": "+text(a_param.reportParam.getParameter(criterion["col_name"].ToString())));
			int pageCount=Math.Max(1, (shown.Rows.Count+ROWS_A_PAGE-1)/ROWS_A_PAGE);
			ArrayList pages=new ArrayList();
			for (int page=0; page<pageCount; page++)
			{
				StringBuilder sb=new StringBuilder(head.ToString());
				sb.AppendLine((page+1)+" / "+pageCount).AppendLine();
				sb.AppendLine(line(cells[0], widths)).AppendLine(new string('-', line(cells[0], widths).Length));
				for (int r=page*ROWS_A_PAGE+1; r<=Math.Min(shown.Rows.Count, (page+1)*ROWS_A_PAGE); r++)
					sb.AppendLine(line(cells[r], widths));
				pages.Add(sb.ToString());
			}
			ReportData report=document(a_param, pages, shown.Rows.Count==0);
			report.datasource=shown;
			return report;
		}

		private static string text(object a_value)
		{
			if (!(a_value is DateTime)) return Convert.ToString(a_value);
			DateTime time=(DateTime)a_value;
			return time.ToString(time.TimeOfDay.Ticks==0?"yyyy-MM-dd":"yyyy-MM-dd HH:mm:ss");
		}

		private static string line(string[] a_cells, int[] a_widths)
		{
			StringBuilder sb=new StringBuilder();
			for (int c=0; c<a_cells.Length; c++) sb.Append(a_cells[c].PadRight(a_widths[c]+2));
			return sb.ToString().TrimEnd();
		}
	}
}
