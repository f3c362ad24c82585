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
			// the users a notice goes to: its users and the members of its groups, once each
			queries["UIViewSendTodayNews.RetrieveSentUser"]=(QueryHandler)delegate(ParameterRow a_row, SqlParameterRow a_sql_param)
			{
				DataTable users=data.select("user_today_news", "news_id=@news_id", "user_code", a_row).DefaultView.ToTable(true, "user_code");
				users.PrimaryKey=new DataColumn[]{users.Columns["user_code"]};
				foreach (DataRow group in data.select("usergroup_today_news", "news_id=@news_id", null, a_row).Rows)
				{
					ParameterRow g=new ParameterRow();
					g.addParameter("group", group["usergroup_code"]);
					foreach (DataRow member in data.select("usergroup_member", "usergroup_code=@group", null, g).Rows)
						if (users.Rows.Find(member["user_code"])==null) users.Rows.Add(member["user_code"]);
				}
				return users;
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
