// Stand-in for DataDynamics.ActiveReports.ActiveReport (the report class of ActiveReports):
// only the Document it holds, into which callers load a compiled report.
using System;

namespace DataDynamics.ActiveReports
{
	public class ActiveReport
	{
		private DataDynamics.ActiveReports.Document.Document document = new DataDynamics.ActiveReports.Document.Document();

		public DataDynamics.ActiveReports.Document.Document Document
		{
			get { return document; }
		}
	}
}
