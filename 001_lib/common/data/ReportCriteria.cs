using System;
using System.Data;

namespace lib.data
{
	/// <summary>
	/// A report's criteria: its parameter rows and its sort choices.
	/// </summary>
	[Serializable]
	public class ReportCriteria
	{
		public DataTable reportParam;
		public DataTable reportSort;

		public ReportCriteria()
		{
		}
	}
}
