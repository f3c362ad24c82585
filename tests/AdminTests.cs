/*
 * Drives the admin screens through their own controls and data-set controls against the in-process
 * server shared by the AppServer collection, then checks the outcome both in the screen's data set
 * and in the fixture host's server tables. xUnit builds a new instance for each test, so every
 * test starts logged in as ADMIN. Tests that log in as another user log in as ADMIN again before
 * going on with screen work. Helpers add users straight into the server data, and read the
 * resource key of an AppException so that refusals are compared by key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.streaming;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;

namespace tests
{
	/// <summary>
	/// Users, User Groups, Password Policy and Force Logout through their screens' code against the
	/// in-process server.
	/// </summary>
	[Collection("AppServer")]
	public class AdminTests
	{
		/// <summary>
		/// Shared by the collection; its host.data holds the server tables that the tests read and
		/// change directly.
		/// </summary>
		private AppServerFixture fixture;

		public AdminTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
			ClientInfo.initSetupSetting();
			ClientInfo.LookupProcesser=new mts.info.MTSLookupTableProcessor();
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
		}

		/// <summary>
		/// The server's security service, used to set and check passwords without going through a
		/// screen.
		/// </summary>
		private static ISecurityService security()
		{
			return (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
		}

		/// <summary>
		/// Fails the test unless the action throws AppException, and returns that exception's
		/// resource key, e.g. "Error.NoChanges".
		/// </summary>
		private static string refusal(Action a_action)
		{
			return Assert.Throws<AppException>(a_action).getReskey();
		}

		/// <summary>
		/// A one-parameter key row for searchByKeyFields, e.g. user_code = TRADER.
		/// </summary>
		private static ParameterRow key(string a_column, string a_value)
		{
			ParameterRow row=new ParameterRow();
			row.addParameter(a_column, a_value);
			return row;
		}

		/// <summary>
		/// A new user in the server's data with the password abcdef12.
		/// </summary>
		private string newUser()
		{
			// "T" plus the first 8 hex digits of a new Guid in upper case gives a 9-character
			// code, so each test works on a user of its own.
			string code="T"+Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			// Added straight to the server's users table, without going through the user screen.
			fixture.host.data.table("users").Rows.Add(code, "User "+code, "A", "N");
			// The password goes through the security service so that a later login can check it.
			security().setPassword("DEFAULT", code, "abcdef12");
			return code;
		}

		private void dropUser(string a_code)
		{
			// Find works by primary key; AcceptChanges on the whole database makes the Delete
			// final, so Find no longer returns the row.
			fixture.host.data.table("users").Rows.Find(a_code).Delete();
			fixture.host.data.db.AcceptChanges();
		}

		private static void tick(object a_view, string a_func_code)
		{
			// Checks every node of the screen's function tree whose id is the function code; the
			// saved access rows come from the checked nodes.
			foreach (UITreeNode node in ((UITreeView)Screens.field(a_view, "funcTree")).getAllChildTreeNodes())
				if (node.id==a_func_code) node.Checked=true;
		}

		[Fact]
		public void userIsSavedWithItsPasswordGroupRightAndRemarkAndOpensAgainByItsCode()
		{
			string code="T"+Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			UIViewUser view=new UIViewUser();
			using (Screens.show(view))
			{
				UIDataSetControl control=view.DataSetControl;
				control.displayMessageAfterSave=false;
				TextBox pwd=(TextBox)Screens.field(view, "txtNewPwd");
				TextBox again=(TextBox)Screens.field(view, "txtRetypePwd");
				DataSet ds=control.dataSet;
				// The first users row is the screen's empty record; only its key is set here.
				ds.Tables["users"].Rows[0]["user_code"]=code;
				DataRow member=ds.Tables["usergroup_member"].NewRow();
				member["usergroup_code"]="DEALER";
				ds.Tables["usergroup_member"].Rows.Add(member);
				DataRow remark=ds.Tables["user_remark"].NewRow();
				remark["remark_code"]="VIP";
				remark["remark"]="Key client";
				ds.Tables["user_remark"].Rows.Add(remark);
				tick(view, "RPT.ReportViewer");
				pwd.Text="abcdef12";
				again.Text="abcdef13";
				// A retyped password that differs is refused before the length rule is checked.
				Assert.Equal("Error.DifferentPwd", refusal(delegate { control.saveDataSet(); }));
				again.Text=pwd.Text="abc12";
				// Five characters is below the policy's minimum length.
				Assert.Equal("Error.PasswordLength", refusal(delegate { control.saveDataSet(); }));
				again.Text=pwd.Text="abcdef12";
				control.saveDataSet();
				control.searchByKeyFields(key("user_code", code));
				Assert.Equal("A", ds.Tables["users"].Rows[0]["user_status"]);
				Assert.Equal("Dealers", ds.Tables["usergroup_member"].Rows[0]["name"]);
				Assert.Equal("RPT.ReportViewer", ds.Tables["user_access"].Rows[0]["func_code"]);
				Assert.Equal(1, ds.Tables["user_access"].Rows.Count);
				Assert.Equal(new object[]{"VIP", "Key client"}, new object[]{ds.Tables["user_remark"].Rows[0]["name"], ds.Tables["user_remark"].Rows[0]["remark"]});
				// After the reload, the change-password box is checked, and the new user's own
				// login reports that a password change is forced.
				Assert.True(((CheckBox)Screens.field(view, "cbChangePwd")).Checked);
				Assert.True(UIViewLogin.login("HK", "ST01", "eng", code, "abcdef12").forceChangePassword);
				// Logs back in as ADMIN so that the delete below runs in the ADMIN session.
				UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
				control.displayMessageAfterDelete=false;
				// Answers Yes to the delete confirmation.
				Screens.answer(DialogResult.Yes, delegate { control.deleteDataSet(); });
			}
			Assert.Null(fixture.host.data.table("users").Rows.Find(code));
			// Deleting the user also removes its group membership rows on the server.
			Assert.Empty(fixture.host.data.table("usergroup_member").Select("user_code='"+code+"'"));
		}

		[Fact]
		public void userOpenedWhileItsCodeBoxHasTheFocusLoadsOnceAndATypedCodeStillOpens()
		{
			UIViewUser view=new UIViewUser();
			using (Screens.show(view))
			{
				UIDataSetControl control=view.DataSetControl;
				TextBox code=(TextBox)Screens.field(view, "txtCode");
				code.Focus();
				control.searchByKeyFields(key("user_code", "TRADER"));
				Assert.Equal("Trader", control.dataSet.Tables["users"].Rows[0]["name"]);
				control.clearDataSet();
				// Typing a code and then moving the focus off the code box makes the screen load
				// that user.
				code.Focus();
				code.Text="ADMIN";
				((Control)Screens.field(view, "txtNewPwd")).Focus();
				Assert.Equal("Administrator", control.dataSet.Tables["users"].Rows[0]["name"]);
			}
		}

		[Fact]
		public void wrongPasswordsUpToMaxFailuresLockTheUserUntilUsersResetsIt()
		{
			string code=newUser();
			try
			{
				// Each of three wrong passwords is refused; the fourth login is refused as locked
				// even with the right password.
				for (int i=0; i<3; i++)
					Assert.Equal("Error.InvalidPassword", refusal(delegate { UIViewLogin.login("HK", "ST01", "eng", code, "wrong1"); }));
				Assert.Equal("Error.UserLocked", refusal(delegate { UIViewLogin.login("HK", "ST01", "eng", code, "abcdef12"); }));
				UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
				UIViewUser view=new UIViewUser();
				using (Screens.show(view))
				{
					view.DataSetControl.searchByKeyFields(key("user_code", code));
					Label status=(Label)Screens.field(view, "lblLoginStatus");
					Assert.Equal("Status : Locked after 3 failed logins", status.Text);
					// Reset asks for confirmation; after Yes the status label is empty.
					Screens.answer(DialogResult.Yes, delegate { Screens.click(view, "taskResetPwd_ActionPerformed"); });
					Assert.Equal("", status.Text);
				}
				// The locked user logs in again with its old password once it has been reset.
				Assert.Equal(code, UIViewLogin.login("HK", "ST01", "eng", code, "abcdef12").session.user);
			}
			finally
			{
				// Runs even when an assertion fails, so the user does not stay in the shared
				// server data.
				dropUser(code);
			}
		}

		[Fact]
		public void groupIsSavedOpenedAndDeletedAndItsAllFunctionsReachItsMembers()
		{
			string user=newUser();
			string code="G"+Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			UIViewUserGroup view=new UIViewUserGroup();
			using (Screens.show(view))
			{
				UIDataSetControl control=view.DataSetControl;
				control.displayMessageAfterSave=false;
				control.displayMessageAfterDelete=false;
				((Control)Screens.field(view, "funcTree")).Focus();
				DataSet ds=control.dataSet;
				ds.Tables["usergroup"].Rows[0]["usergroup_code"]=code;
				// access_all = Y gives every member all functions, whatever is ticked in the tree.
				ds.Tables["usergroup"].Rows[0]["access_all"]="Y";
				DataRow member=ds.Tables["usergroup_member"].NewRow();
				member["user_code"]=user;
				ds.Tables["usergroup_member"].Rows.Add(member);
				tick(view, "TOOL.Clock");
				control.saveDataSet();
				UIViewLogin.login("HK", "ST01", "eng", user, "abcdef12");
				// The member's access list has as many rows as the server's function table.
				Assert.Equal(fixture.host.data.table("function").Rows.Count, security().getUserAccessFunction("eng").Rows.Count);
				UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
				control.searchByKeyFields(key("usergroup_code", code));
				// The member's name comes from the server's users row, "User " plus the code.
				Assert.Equal("User "+user, ds.Tables["usergroup_member"].Rows[0]["name"]);
				Assert.Equal("TOOL.Clock", ds.Tables["usergroup_access"].Rows[0]["func_code"]);
				Screens.answer(DialogResult.Yes, delegate { control.deleteDataSet(); });
			}
			Assert.Empty(fixture.host.data.table("usergroup_member").Select("usergroup_code='"+code+"'"));
			Assert.Null(fixture.host.data.table("usergroup").Rows.Find(code));
			dropUser(user);
		}

		[Fact]
		public void passwordPolicyOpensFilledAndItsSavedChangeRulesTheNextPassword()
		{
			// The shared DEFAULT policy row is restored in the finally block, because the save
			// changes the rules for every later password.
			DataRow policy=fixture.host.data.table("password_policy").Rows.Find("DEFAULT");
			UIViewPasswordPolicy view=new UIViewPasswordPolicy();
			try
			{
				using (Screens.show(view))
				{
					view.DataSetControl.displayMessageAfterSave=false;
					DataRow row=view.DataSetControl.dataSet.Tables[0].Rows[0];
					Assert.Equal("Default", row["name"]);
					// the box the open focused is left, and validated, as Save leaves it
					typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic|BindingFlags.Instance).Invoke(Screens.field(view, "uiNumericTextBox1"), new object[]{new CancelEventArgs()});
					// Saving a policy that was opened and not changed is refused.
					Assert.Equal("Error.NoChanges", refusal(delegate { view.DataSetControl.saveDataSet(); }));
					row["min_pwd_length"]=8;
					row["pwd_history_size"]=2;
					view.DataSetControl.saveDataSet();
				}
				// abcdef1 has seven characters, below the new minimum of 8.
				Assert.Equal("Error.PasswordLength", refusal(delegate { security().validatePassword("DEFAULT", "ADMIN", "abcdef1"); }));
				// admin123 is ADMIN's current password, so with a history size of 2 it may not be
				// used again.
				Assert.Equal("Error.PasswordHistory", refusal(delegate { security().validatePassword("DEFAULT", "ADMIN", "admin123"); }));
			}
			finally
			{
				policy["min_pwd_length"]=6;
				policy["pwd_history_size"]=0;
			}
		}

		[Fact]
		public void forceLogoutEndsTheChosenSessionAndTellsItsClient()
		{
			// The session of the constructor's login; the login below opens a second session, and
			// this one becomes the session to force out.
			string other=AppInfo.CurrentSecuritySession.session_id;
			// Synchronized because broadcast messages may arrive on another thread while the test
			// polls.
			ArrayList got=ArrayList.Synchronized(new ArrayList());
			StreamingSocketConnector connector=new StreamingSocketConnector(null);
			BroadcastReceiver receiver=new BroadcastReceiver(null);
			receiver.socketReceiver=connector;
			receiver.MessageReceived+=delegate(object a_sender, BroadcastReceiverEventArgs a_e) { got.Add(((InboxMessage)a_e.data).messageType); };
			connector.connect(ServiceNames.BROADCAST);
			// Only messages for ADMIN's earlier session reach the handler.
			receiver.setFilter(new InboxMessageFilter("ADMIN", other));
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			UIViewForceLogout view=new UIViewForceLogout();
			using (Screens.show(view))
			{
				DataTable sessions=(DataTable)Screens.field(view, "tableSession");
				UIGrid grid=(UIGrid)Screens.field(view, "gridSess");
				grid.ClearSelection();
				// With no row selected, Logout is refused as not found.
				Assert.Equal("Error.NotFound", refusal(delegate { Screens.click(view, "btnLogout_Click"); }));
				// The session's row index in the table is passed as the grid row position to
				// select.
				grid.SelectedItems.Add(sessions.Rows.IndexOf(sessions.Select("session_id='"+other+"'")[0]));
				Screens.answer(DialogResult.Yes, delegate { Screens.click(view, "btnLogout_Click"); });
				Assert.Empty(sessions.Select("session_id='"+other+"'"));
				// The session of the user doing the force logout stays.
				Assert.NotEmpty(sessions.Select("session_id='"+AppInfo.CurrentSecuritySession.session_id+"'"));
			}
			// Waits up to 100 × 20 ms, two seconds, for the broadcast.
			for (int i=0; i<100 && got.Count==0; i++) Thread.Sleep(20);
			Assert.Equal(new object[]{"AlertLogout"}, got.ToArray());
			Assert.Null(fixture.host.data.sessions.Rows.Find(other));
		}
	}
}
