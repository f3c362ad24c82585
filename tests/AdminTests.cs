using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using lib.exception;
using lib.info;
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
		private AppServerFixture fixture;

		public AdminTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
			ClientInfo.initSetupSetting();
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
		}

		private static UIFunctionForm show(UIFunctionFormView a_view)
		{
			UIFunctionForm form=UIFunctionForm.createForm(a_view);
			form.Show();
			return form;
		}

		private static object field(object a_view, string a_name)
		{
			return a_view.GetType().GetField(a_name, BindingFlags.NonPublic|BindingFlags.Instance).GetValue(a_view);
		}

		/// <summary>
		/// Runs a_handler of the screen, answering each message box it shows with a_answer.
		/// </summary>
		private static void click(object a_view, string a_handler, DialogResult a_answer)
		{
			System.Windows.Forms.Timer timer=new System.Windows.Forms.Timer();
			timer.Interval=100;
			timer.Tick+=delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
					if (form.Modal) form.DialogResult=a_answer;
			};
			timer.Start();
			try
			{
				a_view.GetType().GetMethod(a_handler, BindingFlags.NonPublic|BindingFlags.Instance).Invoke(a_view, new object[]{a_view, EventArgs.Empty});
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			finally
			{
				timer.Dispose();
			}
		}

		[Fact]
		public void forceLogoutEndsTheChosenSessionAndTellsItsClient()
		{
			string other=AppInfo.CurrentSecuritySession.session_id;
			ArrayList got=ArrayList.Synchronized(new ArrayList());
			StreamingSocketConnector connector=new StreamingSocketConnector(null);
			BroadcastReceiver receiver=new BroadcastReceiver(null);
			receiver.socketReceiver=connector;
			receiver.MessageReceived+=delegate(object a_sender, BroadcastReceiverEventArgs a_e) { got.Add(((InboxMessage)a_e.data).messageType); };
			connector.connect(ServiceNames.BROADCAST);
			receiver.setFilter(new InboxMessageFilter("ADMIN", other));
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			UIViewForceLogout view=new UIViewForceLogout();
			using (show(view))
			{
				DataTable sessions=(DataTable)field(view, "tableSession");
				UIGrid grid=(UIGrid)field(view, "gridSess");
				grid.ClearSelection();
				Assert.Equal("Error.NotFound", Assert.Throws<AppException>(delegate { click(view, "btnLogout_Click", DialogResult.Yes); }).getReskey());
				grid.SelectedItems.Add(sessions.Rows.IndexOf(sessions.Select("session_id='"+other+"'")[0]));
				click(view, "btnLogout_Click", DialogResult.Yes);
				Assert.Empty(sessions.Select("session_id='"+other+"'"));
				Assert.NotEmpty(sessions.Select("session_id='"+AppInfo.CurrentSecuritySession.session_id+"'"));
			}
			for (int i=0; i<100 && got.Count==0; i++) Thread.Sleep(20);
			Assert.Equal(new object[]{"AlertLogout"}, got.ToArray());
			Assert.Null(fixture.host.data.sessions.Rows.Find(other));
		}
	}
}
