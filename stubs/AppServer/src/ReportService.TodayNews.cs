// Stands in for the application server's today's news report (not in this repository).
using System;
using System.Collections;
using System.Data;
using System.Text;

using lib.data;
using lib.info;
using lib.util;

namespace appserver
{
	public partial class ReportService
	{
		/// <summary>
		/// The today_news rows whose start_date to end_date (none: open) holds a_today and that
		/// go to all, to a_user_code (user_today_news) or to a group of the user's
		/// (usergroup_today_news): a page of their subjects and contents under the title.
		/// </summary>
		private ReportData todayNews(ReportParam a_param)
		{
			ParameterRow p=a_param.reportParam;
			Hashtable mine=new Hashtable();
			foreach (DataRow row in data.select("user_today_news", "user_code=@a_user_code", null, p).Rows)
				mine[row["news_id"]]=row;
			foreach (DataRow member in data.select("usergroup_member", "user_code=@a_user_code", null, p).Rows)
			{
				ParameterRow g=new ParameterRow();
				g.addParameter("group", member["usergroup_code"]);
				foreach (DataRow row in data.select("usergroup_today_news", "usergroup_code=@group", null, g).Rows)
					mine[row["news_id"]]=row;
			}
			StringBuilder page=new StringBuilder();
			page.AppendLine(Library.msg(a_param.reportLanguage??"eng", "RptTodayNews.Title", ((DateTime)p.getParameter("a_today")).ToString("yyyy-MM-dd")));
			int count=0;
			foreach (DataRow news in data.table("today_news").Select(ServerData.expr("(start_date is null or start_date<=@a_today) and (end_date is null or end_date>=@a_today)", p), "start_date"))
			{
				if (news["to_all"].ToString()!="Y" && !mine.Contains(news["news_id"])) continue;
				page.AppendLine().AppendLine(news["subject"].ToString()).AppendLine(news["content"].ToString());
				count++;
			}
			return document(a_param, new string[]{page.ToString()}, count==0);
		}
	}
}
