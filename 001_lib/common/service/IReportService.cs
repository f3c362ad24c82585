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
		/// <summary>
		/// Keeps a_data as the file a_file_name in the server's folder a_folder.
		/// </summary>
		void uploadFile(byte[] a_data, string a_folder, string a_file_name);
		byte[] downloadFile(string a_folder, string a_file_name);
		/// <summary>
		/// Runs the server's loader or writer program a_program with a_param.
		/// </summary>
		string runFoxScript(string a_program, ParameterRow a_param);
	}
}
