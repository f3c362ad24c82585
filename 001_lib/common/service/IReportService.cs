using System;

using lib.data;
using lib.info;

namespace lib.service
{
	/// <summary>
	/// The application server's report builder.
	/// </summary>
	public interface IReportService
	{
		ReportData getReport(ReportParam a_param);
		ReportData getReport(string a_sqlkey, ParameterRow a_param, ReportParam a_report_param);
	}
}
