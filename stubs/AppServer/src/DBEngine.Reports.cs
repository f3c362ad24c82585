// Stands in for the application server's statements of the report jobs and today's news (not in
// this repository): the ones that a table filter alone can't give.
using System;
using System.Data;

using lib.data;

namespace appserver
{
	public partial class DBEngine
	{
		private void registerReportKeys()
		{
			// the jobs by code, report_name being the func_code (the client shows Func.<code>)
			queries["UIViewReportJobRunner.GetJob"]=(QueryHandler)delegate(ParameterRow a_row, SqlParameterRow a_sql_param)
			{
				DataTable jobs=data.select("report_jobs_item", null, "job_item_code", null);
				jobs.Columns.Add("report_name");
				foreach (DataRow job in jobs.Rows) job["report_name"]=job["func_code"];
				return jobs;
			};
			// the export folder the logged-on user ran the jobs into last
			queries["UIViewReportJobRunner.GetExportPath"]=(QueryHandler)delegate(ParameterRow a_row, SqlParameterRow a_sql_param)
			{
				return data.select("report_export_path", "user_code=@user", null, currentUser());
			};
			statements["UIViewReportJobRunner.UpdateExportPath"]=(StatementHandler)delegate(ParameterRow a_row)
			{
				ParameterRow p=currentUser();
				DataRow row=data.findRow("report_export_path", "user_code=@user", p);
				if (row==null) row=data.table("report_export_path").Rows.Add(p.getParameter("user"));
				row["report_export_path"]=a_row.getParameter("report_export_path");
				return 1;
			};
		}

		private ParameterRow currentUser()
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("user", data.currentSession()["user_code"]);
			return p;
		}
	}
}
