/*
 * Opens UIMainForm after a real ADMIN login against the hosted server and tests its window limit,
 * saved layouts, news preview, forced logout and exit. Each test builds its own main form with
 * mainForm and closes it with close, which answers the exit confirmation Yes. Shared rows such as
 * system_setting and today_news are changed in place and set back in finally blocks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using lib.exception;
using lib.info;
using lib.security;
using lib.service;
using lib.streaming;
using lib.ui.appform;
using lib.ui.form;
using Xunit;

namespace tests
{
	/// <summary>
	/// UIMainForm's own jobs against the server stand-in hosted in this process.
	/// </summary>
	[Collection("AppServer")]
	public class MainFormTests
	{
		private AppServerFixture fixture;

		public MainFormTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
		}

		// the main window as UIViewLogin opens it after a login
		private static UIMainForm mainForm(bool a_run_time)
		{
			// Each call logs in again, replacing the current default session, so a caller that
			// needs an earlier session must keep it first.
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			ClientInfo.initSetupSetting();
			ClientInfo.resetSystemSetting();
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
			UIMainForm form=new UIMainForm();
			form.isRunTimeMode=a_run_time;
			form.initForm();
			UIMainForm.activeMainForm=form;
			form.Show();
			return form;
		}

		private static void close(UIMainForm a_form)
		{
			Screens.answer(DialogResult.Yes, delegate { a_form.Close(); });
		}

		private static void menu(UIMainForm a_form, string a_func_code)
		{
			// Clicks the menu item bound to the function code, the same path a user takes.
			a_form.getFunctionAccessAction(a_func_code).menuItem.PerformClick();
		}

		private static string code(ThreadStart a_action)
		{
			return Assert.Throws<AppException>(delegate { a_action(); }).getReskey();
		}

		[Fact]
		public void startFunctionKeepsToMaxNumAndRefusesAFunctionTheUserLacksAndItsViewMayKeepItOpen()
		{
			UIMainForm form=mainForm(false);
			try
			{
				form.startFunction("SYS.ChangePassword");
				// A second ChangePassword window is refused. An unknown code is refused as not
				// accessible, and neither refusal adds a window.
				Assert.Equal("Error.ExceedMaxWindow", code(delegate { form.startFunction("SYS.ChangePassword"); }));
				Assert.Equal("Error.FunctionNotAccessible", code(delegate { form.startFunction("ADM.NoSuchFunction"); }));
				UIFunctionForm window=(UIFunctionForm)Assert.Single(form.MdiChildren);
				UIFunctionFormView view=window.view;
				// A BeforeExit handler that sets Cancel keeps the window open on Close. It is
				// removed afterwards so the final close is not blocked.
				CancelEventHandler keep=delegate(object a_sender, CancelEventArgs a_e) { a_e.Cancel=true; };
				view.BeforeExit+=keep;
				window.Close();
				view.BeforeExit-=keep;
				Assert.False(window.IsDisposed);
				Assert.Single(form.MdiChildren);
			}
			finally
			{
				close(form);
			}
		}

		private int settingRows()
		{
			// Counts ADMIN's rows in the host's user_setting table.
			return fixture.host.data.table("user_setting").Select("user_code='ADMIN'").Length;
		}

		[Fact]
		public void layoutIsSavedThenReopenedOnItsDesktopAndCleared()
		{
			UIMainForm form=mainForm(false);
			try
			{
				form.Text="ADMIN - MTS";
				form.currentDeskTop=2;
				form.startFunction("SYS.ChangePassword");
				// Starting a function leaves the main form's caption unchanged.
				Assert.Equal("ADMIN - MTS", form.Text);
				Form window=form.MdiChildren[0];
				window.Location=new Point(40, 30);
				Screens.answer(DialogResult.Yes, delegate { menu(form, "SYS.SaveSetting"); });
				// With desktop 2 current, saving the layout writes two setting rows for ADMIN.
				Assert.Equal(2, settingRows());
				window.Dispose();
				Screens.answer(DialogResult.Yes, delegate { menu(form, "SYS.LoadSetting"); });
				// Loading closes the open windows. The saved window reappears at its saved
				// position only once desktop 2 is made current again.
				Assert.Empty(form.MdiChildren);
				form.currentDeskTop=2;
				Assert.Equal(new Point(40, 30), form.MdiChildren[0].Location);
				Screens.answer(DialogResult.Yes, delegate { menu(form, "SYS.ClearSetting"); });
				Assert.Equal(0, settingRows());
			}
			finally
			{
				close(form);
			}
		}

		// the text of each report preview window open in a_form
		private static IList previews(UIMainForm a_form)
		{
			ArrayList pages=new ArrayList();
			foreach (Form child in a_form.MdiChildren)
				foreach (Control each in child.Controls)
					if (each is UIViewReportPreview) pages.Add(((UIViewReportPreview)each).viewer.Document.Pages[0]);
			return pages;
		}

		[Fact]
		public void todaysNewsShowsAtLoginOnlyWhenThereIsNewsAndFromTheMenuAlways()
		{
			DataRow setting=fixture.host.data.table("system_setting").Rows[0];
			DataRow news=fixture.host.data.table("today_news").Rows.Find("N0001");
			// Turns on news at login in the shared setting row for this test only. finally sets it
			// back along with to_all.
			setting["display_today_news"]="Y";
			UIMainForm form=mainForm(true);
			try
			{
				Assert.Contains("The trading system is open to all users.", (string)Assert.Single(previews(form)));
				close(form);
				news["to_all"]="N";
				form=mainForm(true);
				// With the only news no longer sent to all, no preview opens at login, but the
				// menu still opens the viewer without that text.
				Assert.Empty(previews(form));
				menu(form, "SYS.TodayNewsViewer");
				Assert.DoesNotContain("The trading system", (string)Assert.Single(previews(form)));
			}
			finally
			{
				setting["display_today_news"]="N";
				news["to_all"]="Y";
				close(form);
			}
		}

		[Fact]
		public void alertLogoutClosesOnlyTheWindowOfItsSessionAndEndsThatSession()
		{
			UIMainForm other=mainForm(false);
			// The second mainForm call logs in again, so the first form's session is kept here
			// before it is replaced.
			ClientSecuritySession otherSession=AppInfo.CurrentSecuritySession;
			UIMainForm form=mainForm(false);
			string session=AppInfo.CurrentSecuritySession.session_id;
			InboxMessage msg=new InboxMessage();
			msg.messageType="AlertLogout";
			msg.alertMessage="Bye";
			msg.sessionId=session;
			// The broadcast is sent inside answer, so its alert box is answered OK. DoEvents keeps
			// the UI loop running while this polls up to 250 times, every 20 ms, for the form to
			// close.
			Screens.answer(DialogResult.OK, delegate
			{
				Thread.Sleep(300);
				((IBroadcastCentre)ObjectRepository.getServerService(ServiceNames.BROADCAST)).sendMsg(msg);
				for (int i=0; i<250 && !form.IsDisposed; i++)
				{
					Application.DoEvents();
					Thread.Sleep(20);
				}
			});
			Assert.True(form.IsDisposed);
			Assert.False(other.IsDisposed);
			// The ended session's row is gone from the host, while the other form's session
			// remains.
			Assert.Null(fixture.host.data.sessions.Rows.Find(session));
			Assert.NotNull(fixture.host.data.sessions.Rows.Find(otherSession.session_id));
			// Switches the default session back so the remaining form closes under its own
			// session.
			AppInfo.DefaultSecuritySession=otherSession;
			close(other);
		}

		[Fact]
		public void exitLogsOutSoTheSessionIsRefusedAfterwards()
		{
			UIMainForm form=mainForm(false);
			close(form);
			Assert.True(form.IsDisposed);
			ISecurityService service=(ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			// Closing logged the session out, so a call made with it afterwards is refused with
			// Error.NotLoggedIn.
			Assert.Equal("Error.NotLoggedIn", code(delegate { service.getUserAccessFunction("eng"); }));
		}
	}
}
