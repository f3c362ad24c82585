using System;

using lib.data;

namespace lib.info
{
	/// <summary>
	/// What the report service builds a report from: the report's key, its parameters, title,
	/// language and sort, and the form it is returned in.
	/// </summary>
	[Serializable]
	public class ReportParam
	{
		public enum ExportFormat
		{
			REPORT
		}

		public string reportKey;
		public ParameterRow reportParam=new ParameterRow();
		public string reportTitle;
		public string reportLanguage;
		public string reportSortName;
		public ExportFormat exportFormat=ExportFormat.REPORT;

		public ReportParam()
		{
		}
	}

	/// <summary>
	/// A report the report service built: the document's bytes, the name to save it under, the
	/// data it was built from, and whether that data was empty.
	/// </summary>
	[Serializable]
	public class ReportData
	{
		public byte[] data;
		public string savedFileName;
		public object datasource;
		public bool isNoData;

		public ReportData()
		{
		}
	}
}
