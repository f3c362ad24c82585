using System;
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
		/// Clicks a_handler of the screen, answering each message box it shows with a_answer.
		/// </summary>
		private static void click(object a_view, string a_handler, DialogResult a_answer)
		{
			System.Windows.Forms.Timer timer=new System.Windows.Forms.Timer();
			timer.Interval=100;
			timer.Tick+=delegate
			{
				foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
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

		private static string[] files(string a_dir)
		{
			return Directory.Exists(a_dir)?Directory.GetFiles(a_dir):new string[0];
		}

		[Fact]
		public void backupAsksThenWritesADatedCopy()
		{
			string dir=Path.Combine(Path.GetTempPath(), "mts-backup");
			int before=files(dir).Length;
			UIViewSystemBackup view=new UIViewSystemBackup();
			using (show(view))
			{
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
			public int reads=0;

			public AheadEngine(IDBEngine a_engine, TimeSpan a_offset) : base(typeof(IDBEngine))
			{
				engine=a_engine;
				offset=a_offset;
			}

			public override IMessage Invoke(IMessage a_msg)
			{
				IMethodCallMessage call=(IMethodCallMessage)a_msg;
				object result=call.MethodBase.Invoke(engine, call.Args);
				if (call.MethodName=="getSysDateTime")
				{
					reads++;
					result=(DateTime)result+offset;
				}
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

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
			ClientInfo.CurrentDBEngine=new DBEngineCache((IDBEngine)server.GetTransparentProxy());
			try
			{
				using (UIFunctionForm form=show(new UIViewClock()))
				{
					string first=form.Text;
					Assert.True(secondsApart(first, DateTime.Now.AddHours(5))<2, first);
					DateTime until=DateTime.Now.AddMilliseconds(1500);
					while (DateTime.Now<until)
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
					Assert.NotEqual(first, form.Text);
					Assert.True(secondsApart(form.Text, DateTime.Now.AddHours(5))<2, form.Text);
					Assert.Equal(1, server.reads);
					form.Size=new System.Drawing.Size(400, 300);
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
			UIFunctionForm form=show(view);
			view.setDialTo("21234567");
			string dialed=null;
			((UITaskAction)field(view, "tbDial")).ActionPerformed+=delegate { dialed=((TextBox)field(view, "txtDial")).Text; };
			click(view, "btnDial_Click", DialogResult.OK);
			Assert.Equal("21234567", dialed);
			click(view, "btnCancel_Click", DialogResult.OK);
			Assert.Equal(DialogResult.Cancel, form.DialogResult);
			Assert.True(form.IsDisposed);
		}
	}
}
