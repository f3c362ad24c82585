// Stand-in for the DataDynamics.ActiveReports.Design namespace of ActiveReports (the report
// designer). The client imports the namespace but calls nothing in it, so it holds no public type.
namespace DataDynamics.ActiveReports.Design
{
	internal class Designer
	{
	}
}
