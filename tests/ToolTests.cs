/*
 * Drives the backup, clock, dial and fax screens through their private click handlers against an
 * in-process server, and checks the files, text and results each one produces. Dialog answers come
 * from Screens.answer, which closes each modal box while a handler runs, so confirmations can be
 * answered yes, no or OK. The clock test swaps the client DB engine for a proxy that shifts server
 * time. The fax tests point the system setting at the in-process fax server before each screen
 * opens.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.ui.appform;
using lib.ui.form;
using lib.util;

namespace tests
{
	/// <summary>
	/// System Backup, Clock, Dial and Fax through their screens' code against the in-process server.
	/// </summary>
	[Collection("AppServer")]
	public class ToolTests
	{
		private AppServerFixture fixture;

		public ToolTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
			ClientInfo.CurrentIconLibrary=new mts.icons.MTSIconLib();
			ClientInfo.initSetupSetting();
		}

		/// <summary>
		/// Clicks a_handler of the screen, answering each message box it shows with a_answer.
		/// </summary>
		private static void click(object a_view, string a_handler, DialogResult a_answer)
		{
			// Wraps Screens.click in Screens.answer, so each confirmation the handler shows is
			// answered with a_answer.
			Screens.answer(a_answer, delegate { Screens.click(a_view, a_handler); });
		}

		private static string[] files(string a_dir)
		{
			// A folder that does not exist counts as empty, since the backup folder may not exist
			// before the first backup.
			return Directory.Exists(a_dir)?Directory.GetFiles(a_dir):new string[0];
		}

		[Fact]
		public void backupAsksThenWritesADatedCopy()
		{
			string dir=Path.Combine(Path.GetTempPath(), "mts-backup");
			// Files are counted before and after rather than cleared, so earlier runs' backups do
			// not matter.
			int before=files(dir).Length;
			UIViewSystemBackup view=new UIViewSystemBackup();
			using (Screens.show(view))
			{
				// Answering No must write nothing; answering Yes must add exactly one file.
				click(view, "btnBackup_Click", DialogResult.No);
				Assert.Equal(before, files(dir).Length);
				click(view, "btnBackup_Click", DialogResult.Yes);
			}
			Assert.Equal(before+1, files(dir).Length);
		}

		/// <summary>
		/// The server's DB engine with its clock a_offset ahead; counts the reads of the time.
		/// </summary>
		private class AheadEngine : RealProxy
		{
			private IDBEngine engine;
			private TimeSpan offset;
			/// <summary>
			/// Counts getSysDateTime calls, so the test can check that the clock reads the server
			/// time only once.
			/// </summary>
			public int reads=0;

			public AheadEngine(IDBEngine a_engine, TimeSpan a_offset) : base(typeof(IDBEngine))
			{
				engine=a_engine;
				offset=a_offset;
			}

			public override IMessage Invoke(IMessage a_msg)
			{
				IMethodCallMessage call=(IMethodCallMessage)a_msg;
				// Every call is forwarded to the wrapped engine; only the time reads are shifted
				// by the offset.
				object result=call.MethodBase.Invoke(engine, call.Args);
				if (call.MethodName=="getSysDateTime")
				{
					reads++;
					result=(DateTime)result+offset;
				}
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		/// <summary>
		/// Gap between a shown time of day and the expected one, folded across midnight. A
		/// difference of 86399 seconds rounds to one day and leaves 1, so 23:59:59 against 00:00:00
		/// counts as one second apart.
		/// </summary>
		private static double secondsApart(string a_shown, DateTime a_expected)
		{
			double diff=(TimeSpan.Parse(a_shown)-a_expected.TimeOfDay).TotalSeconds;
			return Math.Abs(diff-Math.Round(diff/86400)*86400);
		}

		[Fact]
		public void clockShowsTheServersTimeAndTicks()
		{
			DBEngineCache client=ClientInfo.CurrentDBEngine;
			AheadEngine server=new AheadEngine((IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE), TimeSpan.FromHours(5));
			// Time reads now come back 5 hours ahead; the original engine is restored in finally.
			ClientInfo.CurrentDBEngine=new DBEngineCache((IDBEngine)server.GetTransparentProxy());
			try
			{
				using (UIFunctionForm form=Screens.show(new UIViewClock()))
				{
					string first=form.Text;
					Assert.True(secondsApart(first, DateTime.Now.AddHours(5))<2, first);
					DateTime until=DateTime.Now.AddMilliseconds(1500);
					// Pumps messages for 1.5 s, so the clock's timer can tick and change the
					// title.
					while (DateTime.Now<until)
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
					Assert.NotEqual(first, form.Text);
					Assert.True(secondsApart(form.Text, DateTime.Now.AddHours(5))<2, form.Text);
					// One read over the whole run means later updates are computed locally, not
					// fetched again.
					Assert.Equal(1, server.reads);
					form.Size=new System.Drawing.Size(400, 300);
					// A request for 400 by 300 must leave the form smaller on both sides.
					Assert.True(form.Width<400 && form.Height<300, form.Size.ToString());
				}
			}
			finally
			{
				ClientInfo.CurrentDBEngine=client;
			}
		}

		[Fact]
		public void dialRunsItsActionWithTheNumberAndCancelCloses()
		{
			UIViewDial view=new UIViewDial();
			UIFunctionForm form=Screens.show(view);
			view.setDialTo("21234567");
			string dialed=null;
			((UITaskAction)Screens.field(view, "tbDial")).ActionPerformed+=delegate { dialed=((TextBox)Screens.field(view, "txtDial")).Text; };
			// The task action must see the number set through setDialTo still in the text box.
			click(view, "btnDial_Click", DialogResult.OK);
			Assert.Equal("21234567", dialed);
			click(view, "btnCancel_Click", DialogResult.OK);
			// Cancel closes the form with a Cancel result and disposes it.
			Assert.Equal(DialogResult.Cancel, form.DialogResult);
			Assert.True(form.IsDisposed);
		}

		/// <summary>
		/// The fax screen with two recipients and a_attachments, set to send from this PC or
		/// through the server; the in-process server's fax server is on a free port, so the
		/// system setting is pointed at it.
		/// </summary>
		private UIViewFax faxScreen(string a_route, string a_attachments)
		{
			// The shared data is locked while its fax_server setting is changed, then the client
			// system setting is reset, so the screen sees the new address.
			lock (fixture.host.data)
				fixture.host.data.table("system_setting").Rows[0]["fax_server"]="127.0.0.1:"+(AppInfo.PortRemoting+2);
			ClientInfo.resetSystemSetting();
			UIViewFax view=new UIViewFax();
			Screens.show(view);
			// Two recipients in number=name form, separated by a semicolon.
			view.setToFax("21234567=Alice;29876543=Bob");
			view.setAttachment(a_attachments);
			((RadioButton)Screens.field(view, a_route)).Checked=true;
			return view;
		}

		[Fact]
		public void faxGoesToTheOutboxEachWay()
		{
			string attachment=Path.GetTempFileName();
			File.WriteAllText(attachment, "page one of the fax");
			// Each route pairs a radio button with the sender text the outbox file must start
			// with.
			foreach (string[] route in new string[][]{new string[]{"rbSendLocal", "this PC"}, new string[]{"rbSendServer", "the application server"}})
			{
				UIViewFax view=faxScreen(route[0], attachment);
				ArrayList before=new ArrayList(files(fixture.host.faxOutbox));
				click(view, "btnFax_Click", DialogResult.OK);
				ArrayList added=new ArrayList(files(fixture.host.faxOutbox));
				// Files that were there before the click are removed from the list, so exactly one
				// new file must remain.
				foreach (string file in before) added.Remove(file);
				Assert.Single(added);
				string text=File.ReadAllText((string)added[0]);
				Assert.StartsWith("Sent from: "+route[1], text);
				Assert.Contains("To: 21234567=Alice\nTo: 29876543=Bob\n", text);
				// 19 is the byte length of the text written above.
				Assert.Contains(attachment+" (19 bytes)\npage one of the fax\n", text);
				Assert.Equal(DialogResult.OK, view.FindForm().DialogResult);
				view.FindForm().Dispose();
			}
			File.Delete(attachment);
		}

		[Fact]
		public void aMissingAttachmentOrNumberIsRefused()
		{
			string attachment=Path.GetTempFileName();
			foreach (string route in new string[]{"rbSendLocal", "rbSendServer"})
			{
				// The second path does not exist, so this newline-separated list is refused with
				// Error.NoFile on both routes and nothing reaches the outbox.
				UIViewFax view=faxScreen(route, attachment+"\n/no/such/page.pdf\n");
				int before=files(fixture.host.faxOutbox).Length;
				Assert.Equal("Error.NoFile", Assert.Throws<AppException>(delegate { click(view, "btnFax_Click", DialogResult.OK); }).getReskey());
				Assert.Equal(before, files(fixture.host.faxOutbox).Length);
				view.FindForm().Dispose();
			}
			UIViewFax noNumber=faxScreen("rbSendServer", attachment);
			// An empty recipient list is refused with Error.NoFaxNumber.
			noNumber.setToFax("");
			Assert.Equal("Error.NoFaxNumber", Assert.Throws<AppException>(delegate { click(noNumber, "btnFax_Click", DialogResult.OK); }).getReskey());
			noNumber.FindForm().Dispose();
			File.Delete(attachment);
		}
	}
}
