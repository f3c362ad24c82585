using DataDynamics.ActiveReports;

namespace lib.info
{
	/// <summary>
	/// Holds a report whose Document a compiled report is loaded into.
	/// </summary>
	public class UIActiveReport
	{
		public ActiveReport activeReport=new ActiveReport();

		public UIActiveReport()
		{
		}
	}
}
