/*
 * Tests the interface-file screens (upload, process, export and the file list) against the hosted
 * server. Their private button handlers are called through reflection, and the tests check both
 * the screens' tables and the host's data. A WinForms timer started in the constructor answers
 * each modal window and records it in seen, so tests can assert the sequence of dialogs
 * afterwards. Tests point rows of the host's ifc_upload and ifc_export tables at a temp folder,
 * using dated path templates such as {yyyyMMdd}.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using lib.convert;
using lib.ui.appform;
using Xunit;

namespace tests
{
	/// <summary>
	/// The interface-file screens' own code against the server stand-in hosted in this process.
	/// </summary>
	[Collection("AppServer")]
	public class InterfaceFileTests : IDisposable
	{
		private AppServerFixture fixture;
		private string dir=Path.Combine(Path.GetTempPath(), "mts-ifc-test");
		/// <summary>
		/// Hosts the view shown by show. Dispose stops the timer first and then disposes this form.
		/// </summary>
		private Form host=new Form();
		/// <summary>
		/// Filled by the timer in the order dialogs appear: a message box's text, or else the
		/// dialog's form itself.
		/// </summary>
		private ArrayList seen=new ArrayList();
		private Timer timer=new Timer();

		public InterfaceFileTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
			Directory.CreateDirectory(dir);
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			lib.info.ClientInfo.initSetupSetting();
			// each modal dialog is noted (a message box by its text, a view's form as it is) and
			// answered Yes/OK
			timer.Interval=100;
			timer.Tick+=delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (!f.Modal) continue;
					// A message box is recognised by its private msgbox_text field. Boxes are
					// answered Yes and other dialogs OK. return limits handling to one dialog per
					// 100 ms tick.
					FieldInfo text=f.GetType().GetField("msgbox_text", BindingFlags.NonPublic|BindingFlags.Instance);
					seen.Add(text==null?(object)f:text.GetValue(f));
					f.DialogResult=text==null?DialogResult.OK:DialogResult.Yes;
					return;
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
			host.Dispose();
		}

		private static void click(object a_obj, string a_handler)
		{
			// Calls a private handler such as btnUpload_Click with a null sender and empty args,
			// as if its button were clicked.
			a_obj.GetType().GetMethod(a_handler, BindingFlags.NonPublic|BindingFlags.Instance).Invoke(a_obj, new object[]{null, EventArgs.Empty});
		}

		private T show<T>(T a_view) where T : Control
		{
			// initializeUI runs only after the view sits in the shown form. The cast through
			// object accepts any control type, but it throws if a_view is not a UIView.
			host.Size=new System.Drawing.Size(700, 700);
			host.Controls.Add(a_view);
			host.Show();
			((lib.ui.control.UIView)(object)a_view).initializeUI();
			return a_view;
		}

		private static string filesXml(string a_file)
		{
			// Builds the XML of a one-row files table inside NewDataSet. The upload_files and
			// download_files columns hold this format.
			DataTable files=new DataTable("files");
			files.Columns.Add("file");
			files.Rows.Add(a_file);
			DataSet ds=new DataSet("NewDataSet");
			ds.Tables.Add(files);
			return ds.GetXml();
		}

		/// <summary>
		/// Lists a price file (named by a template) for the price import type, then Upload and
		/// Process it through UIViewInterfaceFile.
		/// </summary>
		private UIViewInterfaceFile uploadAndProcess(string a_lines)
		{
			// The file on disk carries today's date, while ifc_upload row 1 lists the template
			// price_{yyyyMMdd}.csv, so the screen has to resolve the template to today's file.
			File.WriteAllText(Path.Combine(dir, "price_"+DateTime.Today.ToString("yyyyMMdd")+".csv"), a_lines);
			fixture.host.data.table("ifc_upload").Rows.Find(1)["upload_files"]=filesXml(Path.Combine(dir, "price_{yyyyMMdd}.csv"));
			UIViewInterfaceFile view=show(new UIViewInterfaceFile());
			foreach (DataRow row in ((DataTable)Screens.field(view, "tableData")).Rows)
				row["import"]=row["seq"].ToString()=="1"?"Y":"N";
			click(view, "btnUpload_Click");
			click(view, "btnProcess_Click");
			return view;
		}

		[Fact]
		public void aGoodFileIsUploadedProcessedAndLogged()
		{
			UIViewInterfaceFile view=uploadAndProcess("0005.HK,20250602,62.5\n0700.HK,20250602,380\n");
			Assert.Equal(new object[]{"Upload completed.", "Process completed."}, seen.ToArray());
			// The second line's price of 380 is stored as close_price, keyed on code and trade
			// date.
			Assert.Equal(380m, fixture.host.data.table("price").Rows.Find(new object[]{"0700.HK", new DateTime(2025, 6, 2)})["close_price"]);
			DataRow status=((DataTable)Screens.field(view, "tableData")).Select("seq=1")[0];
			Assert.False(status.IsNull("upload_time") || status.IsNull("process_time"));
			DataTable log=(DataTable)Screens.field(view, "tableLog");
			Assert.Equal("Closing Prices: 2 record(s) processed, 0 with errors", log.Rows[log.Rows.Count-1]["remark"]);
		}

		[Fact]
		public void aBadRecordIsShownInTheResultDialogAndTheOthersAreProcessed()
		{
			uploadAndProcess("0005.HK,20250602,63\n0388.HK,20250602,abc\n");
			Control result=null;
			// seen[1] is the result dialog's form, recorded whole because it has no msgbox_text.
			// It lists only the bad line, and the good line's price of 63 is still stored.
			foreach (Control c in ((Form)seen[1]).Controls) if (c is UIViewInterfaceFileProcessResult) result=c;
			DataTable rows=(DataTable)Screens.field(result, "tableResult");
			Assert.Equal("Line 2: bad price 'abc'", rows.Rows[0]["error_msg"]);
			Assert.Equal(1, rows.Rows.Count);
			Assert.Equal(63m, fixture.host.data.table("price").Rows.Find(new object[]{"0005.HK", new DateTime(2025, 6, 2)})["close_price"]);
		}

		[Fact]
		public void withoutIgnoreErrorsABadRecordStopsTheWholeUpload()
		{
			string file=Path.Combine(dir, "clients.txt");
			File.WriteAllText(file, "C101\tWong Ka Ho\tHKD\nC102\tCheung Mei\tJPY\n");
			UIViewInterfaceFileUploadProcess view=show(new UIViewInterfaceFileUploadProcess());
			view.setUploadInfo(lib.info.ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetStatus", null).Select("seq=2")[0]);
			((TextBox)Screens.field(view, "txtFile")).Text=file;
			click(view, "btnUpload_Click");
			click(view, "btnProcess_Click");
			Assert.Equal("clients.txt : 2 record(s) uploaded.", seen[0]);
			DataTable errors=(DataTable)Screens.field(view, "tableError");
			Assert.Equal("Line 2: unknown currency 'JPY'", errors.Rows[0]["error_msg"]);
			Assert.True(errors.Rows[1].HasErrors);
			Assert.Null(fixture.host.data.table("client").Rows.Find("C101"));
		}

		[Fact]
		public void anExportWritesThatDaysRowsOfItsMarketToItsTarget()
		{
			// Export type 3 writes to mkt_{yyyyMMdd}.txt. With the trade date set, the file takes
			// that date in its name and holds two lines, the second starting 1, the date, C001,
			// HKEX.
			fixture.host.data.table("ifc_export").Rows.Find(3)["download_files"]=filesXml(Path.Combine(dir, "mkt_{yyyyMMdd}.txt"));
			UIViewInterfaceFile view=show(new UIViewInterfaceFile());
			((lib.ui.control.UIDateTimePicker)Screens.field(view, "dateTradeDate")).Value=new DateTime(2025, 6, 2);
			click(view, "btnExport_Click");
			string[] lines=File.ReadAllLines(Path.Combine(dir, "mkt_20250602.txt"));
			Assert.Equal(2, lines.Length);
			Assert.StartsWith("1\t20250602\tC001\tHKEX", lines[1]);
		}

		[Fact]
		public void theFileListXmlRoundTrips()
		{
			UIViewInterfaceFileAdd add=new UIViewInterfaceFileAdd();
			// A second files element is inserted before the closing tag, and getFiles returns both
			// paths in order. Text that is not XML gives an empty list instead of an exception.
			add.loadFiles(filesXml("/a/b.csv").Replace("</NewDataSet>", "<files><file>/c/d_{yyMMdd}.txt</file></files></NewDataSet>"), null);
			Assert.Equal(new string[]{"/a/b.csv", "/c/d_{yyMMdd}.txt"}, UIViewInterfaceFileAdd.getFiles(add.getFiles()));
			Assert.Empty(UIViewInterfaceFileAdd.getFiles("not xml"));
		}

		[Fact]
		public void aPathTemplateTakesTheDate()
		{
			// Each of {yyyyMMdd}, {yyMMdd} and {MMMyy} is replaced by the date in that format.
			// {code} is left as it is.
			Assert.Equal("/x/price_20250602_250602_Jun25_{code}.csv", TemplateConvertor.convertTemplate("/x/price_{yyyyMMdd}_{yyMMdd}_{MMMyy}_{code}.csv", new DateTime(2025, 6, 2)));
		}
	}
}
