// Stands in for the application server's report service (not in this repository): builds each
// report from the tables of the data file as a document of the ActiveReports stand-in (text
// pages). Each report key has its builder in a partial file ReportService.<Report>.cs.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

using DataDynamics.ActiveReports.Document;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;

namespace appserver
{
	public delegate ReportData ReportBuilder(ReportParam a_param);

	public partial class ReportService : MarshalByRefObject, IReportService
	{
		private ServerData data;
		private DBEngine engine;
		private Hashtable reports=new Hashtable();

		public ReportService(ServerData a_data, DBEngine a_engine)
		{
			data=a_data;
			engine=a_engine;
			// one line per report key: the method that builds it
			reports["lib.report.RptTodayNews"]=new ReportBuilder(todayNews);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public ReportData getReport(ReportParam a_param)
		{
			lock (data)
			{
				data.currentSession();
				ReportBuilder builder=(ReportBuilder)reports[a_param.reportKey];
				if (builder==null) throw new AppException("Error.ReportNotFound", a_param.reportKey);
				return builder(a_param);
			}
		}

		/// <summary>
		/// The rows of the named query a_sqlkey: the title, then a line of the column names and
		/// a line a row, tab-separated.
		/// </summary>
		public ReportData getReport(string a_sqlkey, ParameterRow a_param, ReportParam a_report_param)
		{
			lock (data)
			{
				data.currentSession();
				DataTable rows=engine.retrieveTable(a_sqlkey, a_param);
				StringBuilder page=new StringBuilder();
				page.AppendLine(a_report_param.reportTitle);
				foreach (DataColumn col in rows.Columns) page.Append(col.ColumnName).Append('\t');
				page.AppendLine();
				foreach (DataRow row in rows.Rows) page.AppendLine(string.Join("\t", Array.ConvertAll(row.ItemArray, new Converter<object, string>(Convert.ToString))));
				ReportData report=document(a_report_param, new string[]{page.ToString()}, rows.Rows.Count==0);
				report.datasource=rows;
				return report;
			}
		}

		/// <summary>
		/// The report of a_param as the stand-in's document of a_pages, saved under the last part
		/// of its key.
		/// </summary>
		private static ReportData document(ReportParam a_param, IList a_pages, bool a_no_data)
		{
			Document doc=new Document();
			foreach (string page in a_pages) doc.Pages.Add(page);
			MemoryStream ms=new MemoryStream();
			doc.Save(ms);
			ReportData report=new ReportData();
			report.data=ms.ToArray();
			report.savedFileName=a_param.reportKey.Substring(a_param.reportKey.LastIndexOf('.')+1);
			report.isNoData=a_no_data;
			return report;
		}
	}
}
