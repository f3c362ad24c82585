/*
 * Checks the start-up path against an in-process server: login accepting or refusing a password
 * and filling the session details, the main menu built from the function table, and the code table
 * lookup with LIKE matching and caching. Tests that change shared server rows or lookup
 * definitions undo the change in finally blocks, because the fixture is shared across the
 * collection.
 */
using System;
using System.Data;
using System.Windows.Forms;

using lib.data;
using lib.exception;
using lib.info;
using lib.ui.appform;
using mts.info;
using Xunit;

namespace tests
{
	/// <summary>
	/// The start path's own code (login, main menu, lookups) against the server stand-in hosted
	/// in this process.
	/// </summary>
	[Collection("AppServer")]
	public class StartTests
	{
		private AppServerFixture fixture;

		public StartTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
		}

		[Fact]
		public void loginTakesTheRightPasswordAndRefusesAWrongOne()
		{
			// A wrong password is refused with Error.InvalidPassword before the correct login is
			// tried.
			AppException ex=Assert.Throws<AppException>(delegate { UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "wrong1"); });
			Assert.Equal("Error.InvalidPassword", ex.getReskey());
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			Assert.Equal("ADMIN", ClientInfo.CurrentLogonUser);
			Assert.Equal("HK", AppInfo.CurrentSecuritySession.site_id);
			Assert.Equal("Dealing room 1", ClientInfo.CurrentStationRemark);
		}

		[Fact]
		public void initFormBuildsTheMenuWithoutHiddenFunctionsAndEmptyFoldersAndExitLast()
		{
			DataTable functions=fixture.host.data.table("function");
			// Rows added straight to the server's function table: a folder with no functions and a
			// function flagged hidden. Both must stay out of view, and both are removed in
			// finally.
			DataRow empty=functions.Rows.Add(null, "TST", null, 9, "Empty Folder");
			DataRow hidden=functions.Rows.Add("SYS.Hidden", null, "SYS", 9, "Hidden Function");
			hidden["hide"]="Y";
			UIMainForm form=new UIMainForm();
			try
			{
				UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
				// The login runs first, so the menu is built for ADMIN.
				form.initForm();
				Menu.MenuItemCollection items=form.Menu.MenuItems;
				Assert.Equal("System", items[0].Text);
				Assert.Equal("Exit", items[items.Count-1].Text);
				foreach (MenuItem item in items)
					Assert.NotEqual("Empty Folder", item.Text);
				foreach (MenuItem item in items[0].MenuItems)
					Assert.True(item.Text!="Hidden Function" || !item.Visible);
				Assert.Equal("Change Password", items[0].MenuItems[0].Text);
			}
			finally
			{
				form.Dispose();
				functions.Rows.Remove(empty);
				functions.Rows.Remove(hidden);
			}
		}

		[Fact]
		public void codeTableLookupFindsLikeRowsAndDescribesThemOnceEvenWhenCached()
		{
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			ClientInfo.initSetupSetting();
			ClientInfo.LookupProcesser=new MTSLookupTableProcessor();
			ParameterRow row=new ParameterRow();
			row.addParameter("code_table_key", "YS");
			SqlParameterRow like=new SqlParameterRow();
			// LIKE_AND makes YS a partial match. A default parameter row with the same value
			// matches nothing, as checked after the loop.
			like.lookupGenerateMode=SqlParameterRow.LookupGenerateMode.LIKE_AND;
			DataRow definition=ClientInfo.lookup("CODE_TABLE");
			// Caching is turned on so the second pass is served from the cache; the exact
			// description checked on both passes catches text that is added again to a cached row.
			definition["cache"]="Y";
			try
			{
				for (int i=0; i<2; i++)
				{
					DataTable tbl=ClientInfo.lookupTable("CODE_TABLE", row, like);
					Assert.Equal(1, tbl.Rows.Count);
					Assert.Equal("NYSE - New York Stock Exchange", tbl.Rows[0]["description"]);
				}
				Assert.Equal(0, ClientInfo.lookupTable("CODE_TABLE", row, new SqlParameterRow()).Rows.Count);
			}
			finally
			{
				definition["cache"]="N";
			}
		}
	}
}
