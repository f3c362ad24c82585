/*
 * Runs data set controls for the code table and system setting screens against an in-process
 * application server. Each test builds its own control through the control helper, which opens the
 * data set, filtered by code table type when one is given. The test then compares the result with
 * the server's own tables, read directly through serverRows. The constructor logs in before any
 * control is built, so every control each test opens runs under that session.
 */
using System;
using System.Data;
using System.Windows.Forms;

using lib.data;
using lib.exception;
using lib.info;
using lib.ui;
using lib.ui.appform;
using lib.ui.control;
using Xunit;

namespace tests
{
	/// <summary>
	/// UIDataSetControl (through a bare UIControlFormView) against the server stand-in hosted in
	/// this process: the CODE_TABLE and SYS_SETTING controls of its data.
	/// </summary>
	[Collection("AppServer")]
	public class MaintenanceTests
	{
		/// <summary>
		/// The shared server host. Tests seed and read its in-memory tables directly instead of
		/// going through a control.
		/// </summary>
		private AppServerFixture fixture;

		public MaintenanceTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
			// Logs in as ADMIN for every test instance; the save test checks this user in the
			// update_user stamp.
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			ClientInfo.initSetupSetting();
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
		}

		/// <summary>
		/// Builds a control from a fresh form view, turns off the after-save and after-delete
		/// messages so no dialog waits for input, and opens its data.
		/// </summary>
		private static UIDataSetControl control(string a_key, UIDataSetControlEditStyle a_style, string a_code_table_type)
		{
			UIDataSetControl c=new UIControlFormView().DataSetControl;
			c.controlKey=a_key;
			c.editStyle=a_style;
			c.displayMessageAfterSave=false;
			c.displayMessageAfterDelete=false;
			// Attached before openDataSet, because the code_table_type parameter is only added
			// when the open raises this event; a null type opens without that parameter.
			c.DataSetOpenBefore+=delegate(object a_sender, UIDataSetControlDataSetCancelEventArgs a_e)
			{
				if (a_code_table_type!=null) a_e.parameterRow.addParameter("code_table_type", a_code_table_type);
			};
			c.initDataSet();
			c.openDataSet();
			return c;
		}

		/// <summary>
		/// Filters the server table with a DataTable expression, so assertions see what was stored
		/// rather than the control's copy.
		/// </summary>
		private DataRow[] serverRows(string a_table, string a_filter)
		{
			return fixture.host.data.table(a_table).Select(a_filter);
		}

		[Fact]
		public void saveStoresTheChangeStampsItAndAuditsIt()
		{
			UIDataSetControl c=control("SYS_SETTING", UIDataSetControlEditStyle.SingleMasterRecord, null);
			// Ticks modulo 10000000 gives up to seven digits with no padding, so a remainder of 42
			// gives 242; the value differs between runs, so the save is always a real change.
			string tel="2"+DateTime.Now.Ticks%10000000;
			c.dataSet.Tables[0].Rows[0]["tel_no"]=tel;
			c.saveDataSet();
			// A second control reloads the row from the server instead of reading back the edited
			// copy.
			DataRow row=control("SYS_SETTING", UIDataSetControlEditStyle.SingleMasterRecord, null).dataSet.Tables[0].Rows[0];
			Assert.Equal(tel, row["tel_no"]);
			Assert.Equal("ADMIN", row["update_user"]);
			Assert.NotEmpty(serverRows("audit_trail", "control_key='SYS_SETTING' and action='U' and key_value='1'"));
		}

		[Fact]
		public void saveWithoutChangesIsRefused()
		{
			UIDataSetControl c=control("SYS_SETTING", UIDataSetControlEditStyle.SingleMasterRecord, null);
			// Opening and saving at once leaves nothing pending, which is refused as an
			// AppException with key Error.NoChanges.
			Assert.Equal("Error.NoChanges", Assert.Throws<AppException>(delegate { c.saveDataSet(); }).getReskey());
		}

		[Fact]
		public void saveBreakingTheValidationRuleIsRefusedWithItsRowError()
		{
			UIDataSetControl c=control("CODE_TABLE", UIDataSetControlEditStyle.MultipleMasterRecord, "MKT");
			// The empty description breaks the validation rule; the row error comes back as a
			// plain Exception message and nothing reaches the server.
			c.dataSet.Tables[0].Rows.Add("MKT", "LSE", "");
			Assert.Equal("Description must not be empty.", Assert.Throws<Exception>(delegate { c.saveDataSet(); }).Message);
			Assert.Empty(serverRows("code_table", "code_table_key='LSE'"));
			// a data set passed in is checked itself, not the bound one
			DataSet other=c.dataSet.Copy();
			// With the bound set's changes rejected, the same error can only come from checking
			// the copy passed in.
			c.dataSet.RejectChanges();
			Assert.Equal("Description must not be empty.", Assert.Throws<Exception>(delegate { c.saveDataSet("CODE_TABLE", other); }).Message);
			Assert.Empty(serverRows("code_table", "code_table_key='LSE'"));
		}

		[Fact]
		public void anEmptyKeyIsTakenFromTheSequence()
		{
			UIDataSetControl c=control("CODE_TABLE", UIDataSetControlEditStyle.MultipleMasterRecord, "SEQ");
			// A null key makes the save draw one from seq_generator.
			c.dataSet.Tables[0].Rows.Add("SEQ", null, "From the sequence");
			// The counter is read before the save; the stored key is that number left-padded with
			// zeros to four digits, so 7 becomes 0007.
			long next=(long)serverRows("seq_generator", "control_key='CODE_TABLE'")[0]["next_key"];
			c.saveDataSet();
			Assert.Equal(next.ToString().PadLeft(4, '0'), serverRows("code_table", "code_table_type='SEQ'")[0]["code_table_key"]);
		}

		/// <summary>
		/// A 200 ms WinForms timer looks through the open forms on each tick, sets the first modal
		/// one's DialogResult, which closes it, and stops itself. It must start before the call
		/// that shows the dialog, because that call blocks in the dialog's message loop, where the
		/// timer keeps ticking.
		/// </summary>
		private static void answer(DialogResult a_result)
		{
			Timer timer=new Timer();
			timer.Interval=200;
			timer.Tick+=delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Modal)
					{
						timer.Stop();
						form.DialogResult=a_result;
						return;
					}
				}
			};
			timer.Start();
		}

		[Fact]
		public void deleteAsksFirstAndDeletesLoadedAndNewRowsOnYesOnly()
		{
			fixture.host.data.table("code_table").Rows.Add("DEL", "X1", "To delete");
			UIDataSetControl c=control("CODE_TABLE", UIDataSetControlEditStyle.SingleMasterRecord, "DEL");
			// Answering No must leave the seeded row on the server.
			answer(DialogResult.No);
			c.deleteDataSet();
			Assert.NotEmpty(serverRows("code_table", "code_table_type='DEL'"));
			// An unsaved row is added, so the Yes delete covers a loaded row and a new row
			// together.
			DataRow added=c.dataSet.Tables[0].NewRow();
			added["code_table_type"]="DEL";
			added["code_table_key"]="X2";
			c.dataSet.Tables[0].Rows.Add(added);
			answer(DialogResult.Yes);
			c.deleteDataSet();
			Assert.Empty(serverRows("code_table", "code_table_type='DEL'"));
			// The audit key value is the type and the key joined by a comma.
			Assert.NotEmpty(serverRows("audit_trail", "control_key='CODE_TABLE' and action='D' and key_value='DEL,X1'"));
		}

		[Fact]
		public void theSaveKeySavesATypedNewRowStillCurrentAndACellWhoseEditorIsOpenAndTheKeysStayInTheGrid()
		{
			fixture.host.data.table("code_table").Rows.Add("KEY", "K1", "One");
			UIViewCodeTables view=new UIViewCodeTables("KEY");
			using (Screens.show(view))
			{
				view.DataSetControl.displayMessageAfterSave=false;
				UIGrid grid=(UIGrid)Screens.field(view, "gridData");
				grid.Focus();
				// Down from the loaded row moves to a new row, which stays current while its cells
				// are set.
				Screens.press(grid, Keys.Down);
				grid.SetValue("code_table_key", "K2");
				grid.SetValue("description", "Two");
				// F2 saves from the grid; the OK answer closes any message box the save shows.
				Screens.answer(DialogResult.OK, delegate { Screens.press(grid, Keys.F2); });
				Assert.NotEmpty(serverRows("code_table", "code_table_type='KEY' and code_table_key='K2' and description='Two'"));
				grid.CurrentCell=grid.Rows[0].Cells["description"];
				grid.BeginEdit(true);
				grid.EditingControl.Text="One Ltd";
				// This time F2 is pressed inside the open cell editor, so the edit must be
				// committed before the save.
				Screens.answer(DialogResult.OK, delegate { Screens.press(grid.EditingControl, Keys.F2); });
				Assert.NotEmpty(serverRows("code_table", "code_table_type='KEY' and code_table_key='K1' and description='One Ltd'"));
				// After the save, focus must be back on the grid, not left in the closed editor.
				Assert.True(grid.Focused);
				grid.CurrentCell=grid.Rows[0].Cells["description"];
				grid.BeginEdit(true);
				// Escape cancels the edit and must likewise return focus to the grid.
				Screens.press(grid.EditingControl, Keys.Escape);
				Assert.True(grid.Focused);
			}
		}

		[Fact]
		public void aggregateStylesAndCalcAggregateSumAColumn()
		{
			// A bare control with no view. calcAggregateFunction evaluates each aggregate style on
			// its table and raises CalcAggregate. Rows 10 and 5 give 15, both through calcSum in
			// the handler and in the style's text box from Sum(amount).
			UIDataSetControl c=new UIDataSetControl();
			DataSet ds=new DataSet();
			DataTable tbl=ds.Tables.Add("order_line");
			tbl.Columns.Add("amount", typeof(decimal));
			tbl.Rows.Add(10m);
			tbl.Rows.Add(5m);
			UIControlAggregateStyle style=new UIControlAggregateStyle();
			style.dataTable=tbl;
			style.expression="Sum(amount)";
			style.textBox=new UINumericTextBox();
			c.aggregateStyles.Add(style);
			decimal sum=0;
			c.CalcAggregate+=delegate(object a_sender, UIControlCalcAggregateEventArgs a_e) { sum=a_e.calcSum("amount"); };
			c.calcAggregateFunction(ds);
			Assert.Equal(15m, sum);
			Assert.Equal(15m, Convert.ToDecimal(style.textBox.Value));
		}
	}
}
