/*
 * Runs the report screens' code against an in-process application server. It builds report
 * parameters from a criteria row and fetches filtered, sorted report data. It also exports in each
 * format, runs the batch job screen, and broadcasts today's news to user groups. Every test gets a
 * logged-in session and a freshly initialized main form, which is set as the active main form and
 * released by Dispose. The criteria helper builds a one-row criteria table, so createReportParam
 * and getReportData receive input shaped as in the job path.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using lib.exception;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using Xunit;

namespace tests
{
	/// <summary>
	/// The report screens' own code (criteria, preview, export, job runner, today's news) against
	/// the server stand-in hosted in this process.
	/// </summary>
	[Collection("AppServer")]
	public class ReportsTests : IDisposable
	{
		/// <summary>
		/// A new main form per test, because xUnit creates a new class instance for each test.
		/// </summary>
		private UIMainForm form=new UIMainForm();

		public ReportsTests(AppServerFixture a_fixture)
		{
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			ClientInfo.initSetupSetting();
			ClientInfo.LookupProcesser=new mts.info.MTSLookupTableProcessor();
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
			form.initForm();
			UIMainForm.activeMainForm=form;
		}

		public void Dispose()
		{
			form.Dispose();
		}

		// the criteria row as the job runner builds it
		private static DataTable criteria(string a_report_key)
		{
			UIGridAttribute attr=new UIGridAttribute();
			// initSelectionCriteria turns the report's parameter definition into columns. A single
			// row is added, which the tests fill in field by field.
			attr.initSelectionCriteria(ClientInfo.reportParam(a_report_key));
			DataTable table=attr.getDataTable();
			table.Rows.Add(table.NewRow());
			return table;
		}

		private static string tempDir()
		{
			// A unique folder under the temp path for each call, so separate tests write to
			// separate folders.
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mts-reports-"+Guid.NewGuid().ToString("N"))).FullName;
		}

		[Fact]
		public void createReportParamRefusesAnEmptyRequiredCriterionAndABadTime()
		{
			DataTable table=criteria("lib.report.RptLoginSession");
			// A required criterion left null is refused with Error.NullValue.
			table.Rows[0]["login_date"]=DBNull.Value;
			Assert.Equal("Error.NullValue", Assert.Throws<AppException>(delegate { UIViewReport.createReportParam("RPT.LoginSession", table); }).getReskey());
			table.Rows[0]["login_date"]=DateTime.Today;
			// 25:00:00 is not a valid time of day, so it is refused with Error.InvalidValue, with
			// the From Time label as the first parameter.
			table.Rows[0]["from_time"]="25:00:00";
			AppException ex=Assert.Throws<AppException>(delegate { UIViewReport.createReportParam("RPT.LoginSession", table); });
			Assert.Equal(new object[]{"Error.InvalidValue", "From Time"}, new object[]{ex.getReskey(), ex.getParameters()[0]});
			table.Rows[0]["from_time"]="00:00:00";
			ReportParam param=UIViewReport.createReportParam("RPT.LoginSession", table);
			// With valid criteria, an unset user code passes as DBNull, the site and user come
			// from the login, and create_time is the default sort.
			Assert.Equal(new object[]{DBNull.Value, "HK", "ADMIN", "create_time"}, new object[]{param.reportParam.getParameter("user_code"), param.reportParam.getParameter("site_id"), param.reportParam.getParameter("sys_current_user"), param.reportSortName});
			Assert.False(UIViewReportPreview.getReportData(param).isNoData);
		}

		[Fact]
		public void reportRowsAreFilteredAndSortedByTheCriteria()
		{
			DataTable table=criteria("lib.report.RptFunctionList");
			// Filtering on the lowercase word keeps Report Viewer and drops Function List, so the
			// match ignores case and also matches inside a name.
			table.Rows[0]["eng_name"]="report";
			ReportParam param=UIViewReport.createReportParam("RPT.FunctionList", table);
			// The sort name overrides the default, and the rows must come back in ordinal order of
			// their names.
			param.reportSortName="eng_name";
			ReportData report=UIViewReportPreview.getReportData(param);
			ArrayList names=new ArrayList();
			foreach (DataRow row in ((DataTable)report.datasource).Rows) names.Add((string)row["name"]);
			Assert.True(names.Contains("Report Viewer") && !names.Contains("Function List"));
			ArrayList sorted=new ArrayList(names);
			sorted.Sort(StringComparer.Ordinal);
			Assert.Equal(sorted, names);
			// A parent code that no row has leaves the report empty, which shows through isNoData.
			table.Rows[0]["parent_code"]="NONE";
			Assert.True(UIViewReportPreview.getReportData(UIViewReport.createReportParam("RPT.FunctionList", table)).isNoData);
		}

		[Fact]
		public void exportWritesAFileInEachFormatTheJobsUse()
		{
			string dir=tempDir();
			ReportParam param=UIViewReport.createReportParam("RPT.FunctionList", criteria("lib.report.RptFunctionList"));
			foreach (string format in new string[]{"rpt", "pdf", "xls", "html", "rtf", "txt", "tif"})
			{
				UIViewReportPreview.exportReport(param, Path.Combine(dir, "r."+format), format);
				// The format is passed as the assertion message, so a failure names the format
				// that wrote an empty file.
				Assert.True(new FileInfo(Path.Combine(dir, "r."+format)).Length>0, format);
			}
			DataDynamics.ActiveReports.Document.Document doc=new DataDynamics.ActiveReports.Document.Document();
			// The saved rpt document is loaded back to check that its first page starts with the
			// report title.
			doc.Load(Path.Combine(dir, "r.rpt"));
			Assert.StartsWith("Function List", (string)doc.Pages[0]);
			// csv is not among the supported formats and is refused with
			// Error.NotSupportedReportExportFormat.
			Assert.Equal("Error.NotSupportedReportExportFormat", Assert.Throws<AppException>(delegate { UIViewReportPreview.exportReport(param, Path.Combine(dir, "r.csv"), "csv"); }).getReskey());
		}

		[Fact]
		public void jobRunnerPrintsAndExportsIntoTheDatedFolderLogsAndRemembersTheFolder()
		{
			string dir=tempDir();
			// The printer folder comes from this environment variable, so printed output can be
			// counted as files.
			Environment.SetEnvironmentVariable("MTS_PRINTER_DIR", Path.Combine(dir, "printer"));
			UIViewReportJobRunner runner=new UIViewReportJobRunner();
			runner.initializeUI();
			runner.Controls.Find("txtDir", true)[0].Text=dir;
			DataTable jobs=(DataTable)((UIGrid)runner.Controls.Find("gridReport", true)[0]).DataSource;
			// Only this job is marked for printing in the grid's bound table, which the runner
			// reads when the button runs.
			jobs.Select("job_item_code='FUNC'")[0]["print_report"]="Y";
			// The button handler is private, so it is invoked by reflection with a null sender.
			typeof(UIViewReportJobRunner).GetMethod("btnReport_Click", BindingFlags.Instance|BindingFlags.NonPublic).Invoke(runner, new object[]{null, EventArgs.Empty});
			// The output folder and file names carry today's date as yyyyMMdd.
			string day=DateTime.Today.ToString("yyyyMMdd");
			Assert.True(File.Exists(Path.Combine(dir, day+"/Function_List_"+day+".pdf")));
			Assert.Single(Directory.GetFiles(Path.Combine(dir, "printer")));
			Assert.Contains(" 0 report(s) failed", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, day), "ReportJob_*.log")[0]));
			// A new runner opens with the folder the last run used, which shows that the folder
			// was remembered.
			UIViewReportJobRunner next=new UIViewReportJobRunner();
			next.initializeUI();
			Assert.Equal(dir, next.Controls.Find("txtDir", true)[0].Text);
			// The second run goes into a folder that does not exist yet, with every export turned
			// off. Only one more print is added, making two, and the log goes into the dated
			// subfolder of the new folder.
			string fresh=Path.Combine(dir, "new");
			runner.Controls.Find("txtDir", true)[0].Text=fresh;
			foreach (DataRow job in jobs.Rows) job["export_report"]="N";
			typeof(UIViewReportJobRunner).GetMethod("btnReport_Click", BindingFlags.Instance|BindingFlags.NonPublic).Invoke(runner, new object[]{null, EventArgs.Empty});
			Assert.Equal(2, Directory.GetFiles(Path.Combine(dir, "printer")).Length);
			Assert.Single(Directory.GetFiles(Path.Combine(fresh, day), "ReportJob_*.log"));
		}

		[Fact]
		public void newsBroadcastReachesOnlyItsRecipients()
		{
			// Lists that collect the messages delivered to the TRADER and ADMIN users.
			IList trader=AppServerTests.receiver("TRADER", "S-TRADER");
			IList admin=AppServerTests.receiver("ADMIN", "S-ADMIN");
			UIViewSendTodayNews view=new UIViewSendTodayNews();
			Form shown=UIForm.createForm(view);
			shown.Show();
			UIDataSetControl control=view.DataSetControl;
			control.displayMessageAfterSave=false;
			DataSet ds=control.dataSet;
			ds.Tables["today_news"].Rows[0]["subject"]="To dealers";
			// With to_all set to N and a DEALER group row, the first notice is meant for that
			// group: TRADER should get it and ADMIN should not.
			ds.Tables["today_news"].Rows[0]["to_all"]="N";
			DataRow group=ds.Tables["usergroup_today_news"].NewRow();
			group["usergroup_code"]="DEALER";
			ds.Tables["usergroup_today_news"].Rows.Add(group);
			control.saveDataSet();
			// the next notice goes to all, as its box shows
			Assert.True(((CheckBox)view.Controls.Find("checkAllUsers", true)[0]).Checked);
			ds.Tables["today_news"].Rows[0]["subject"]="To all";
			control.saveDataSet();
			// Waits up to 250 × 20 ms, about five seconds, for two and one messages. It then waits
			// 100 ms more, so that an unexpected extra message would still arrive before the
			// asserts.
			for (int i=0; i<250 && (trader.Count<2 || admin.Count<1); i++) Thread.Sleep(20);
			Thread.Sleep(100);
			// Only the first line of each message is compared, which holds the subject.
			Assert.Equal(new string[]{"To dealers", "To all"}, Array.ConvertAll(new ArrayList(trader).ToArray(), delegate(object a_text) { return ((string)a_text).Split('\r', '\n')[0]; }));
			Assert.Single(admin);
			shown.Dispose();
		}
	}
}
