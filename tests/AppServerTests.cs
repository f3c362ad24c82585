using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using appserver;
using lib.data;
using lib.exception;
using lib.info;
using lib.security;
using lib.service;
using lib.streaming;
using lib.util;
using Xunit;

namespace tests
{
	/// <summary>
	/// The application server stand-in hosted in this process on a free port (and the next two for
	/// the broadcast socket and the fax server); the client's AppInfo points at it.
	/// </summary>
	public class AppServerFixture : IDisposable
	{
		public AppServerHost host;

		public AppServerFixture()
		{
			int port;
			while (true)
			{
				TcpListener first=new TcpListener(IPAddress.Loopback, 0);
				first.Start();
				port=((IPEndPoint)first.LocalEndpoint).Port;
				TcpListener next=new TcpListener(IPAddress.Loopback, port+1);
				TcpListener fax=new TcpListener(IPAddress.Loopback, port+2);
				try { next.Start(); next.Stop(); fax.Start(); fax.Stop(); first.Stop(); break; }
				catch (SocketException) { next.Stop(); first.Stop(); }
			}
			host=AppServerHost.start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppServerData.xml"), Path.Combine(Path.GetTempPath(), "mts-backup"));
			AppInfo.HostRemoting="127.0.0.1";
			AppInfo.PortRemoting=port;
		}

		public void Dispose()
		{
			host.stop();
		}
	}

	[CollectionDefinition("AppServer")]
	public class AppServerCollection : ICollectionFixture<AppServerFixture>
	{
	}

	[Collection("AppServer")]
	public class AppServerTests
	{
		private AppServerFixture fixture;

		public AppServerTests(AppServerFixture a_fixture)
		{
			fixture=a_fixture;
		}

		// as UIViewLogin.login does it (lib.ui does not build yet)
		private static SecurityServiceLoginInfo login(string a_site, string a_user, string a_pwd)
		{
			ISecurityService service=(ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			SecurityServiceBeforeLoginInfo loginData=service.getLoginInfo(a_site, "ST01", a_user, "eng");
			string code=loginData.createTime+":"+loginData.hashMethod+":"+loginData.sessionId+":"+loginData.site_id+":"+loginData.user;
			string pwd=Encoding.ASCII.GetString(Library.encryptBytes(Encoding.ASCII.GetBytes(Library.encryptPassword(loginData.hashMethod, a_user, a_pwd)), Encoding.ASCII.GetBytes(code)));
			SecurityServiceLoginInfo info=service.login(loginData, pwd);
			AppInfo.DefaultSecuritySession=info.session.createClientSecuritySession();
			return info;
		}

		private static string refusal(string a_site, string a_user, string a_pwd)
		{
			return Assert.Throws<AppException>(delegate { login(a_site, a_user, a_pwd); }).getReskey();
		}

		[Fact]
		public void loginPassesWithTheRightPasswordOnly()
		{
			SecurityServiceLoginInfo info=login("HK", "ADMIN", "admin123");
			Assert.Equal("ADMIN", info.session.user);
			Assert.Equal("Dealing room 1", info.session.login_station_remark);
			Assert.False(info.forceChangePassword);
			Assert.Equal("Error.InvalidPassword", refusal("HK", "ADMIN", "wrong1"));
		}

		[Fact]
		public void loginRefusesUnknownSiteAndLocksAfterMaxFailures()
		{
			Assert.Equal("Error.InvalidSite", refusal("XX", "ADMIN", "admin123"));
			Assert.True(login("HK", "trader", "trader1").forceChangePassword);
			try
			{
				for (int i=0; i<3; i++) Assert.Equal("Error.InvalidPassword", refusal("HK", "TRADER", "bad"));
				Assert.Equal("Error.UserLocked", refusal("HK", "TRADER", "trader1"));
			}
			finally
			{
				fixture.host.data.table("user_password").Rows.Find(new object[]{"DEFAULT", "TRADER"})["failure_count"]=0;
			}
		}

		[Fact]
		public void systemSettingIsTheDataFilesRow()
		{
			ClientInfo.initSetupSetting();
			ClientInfo.resetSystemSetting();
			DataRow row=ClientInfo.systemSetting();
			Assert.Equal(fixture.host.data.table("system_setting").Rows[0]["company_name"], row["company_name"]);
			Assert.Equal("F12", row["exit_key_code"]);
			Assert.Equal("HKD", ClientInfo.BaseCcy);
		}

		private static Transaction settings(params string[] a_names)
		{
			ParameterRow args=new ParameterRow();
			args.addParameter("a_user_code", "ADMIN");
			Transaction tran=new Transaction();
			tran.addSqlStatement("UIMainForm.DeleteUserSettings", args);
			DataSet ds=new DataSet();
			DataTable dt=ds.Tables.Add("user_setting");
			dt.Columns.Add("user_code");
			dt.Columns.Add("setting_id");
			dt.Columns.Add("setting_name");
			dt.Columns.Add("desktop", typeof(decimal));
			foreach (string name in a_names) dt.Rows.Add("ADMIN", Guid.NewGuid().ToString(), name, 1m);
			tran.addDataSet(ds);
			return tran;
		}

		[Fact]
		public void transactionDeletesThenAddsAndIsUndoneOnError()
		{
			ClientInfo.initSetupSetting();
			ClientInfo.CurrentDBEngine.executeTransaction(settings("A"));
			Assert.Equal(3, ClientInfo.CurrentDBEngine.executeTransaction(settings("B", "C")));
			Transaction bad=settings("D");
			bad.addSqlStatement("No.Such.Key", null);
			Assert.Equal("Error.SqlKeyNotFound", Assert.Throws<AppException>(delegate { ClientInfo.CurrentDBEngine.executeTransaction(bad); }).getReskey());
			ParameterRow args=new ParameterRow();
			args.addParameter("a_user_code", "ADMIN");
			DataTable dt=ClientInfo.CurrentDBEngine.retrieveTable("UIMainForm.GetUserSettings", args);
			Assert.Equal(new object[]{"B", "C"}, new object[]{dt.Rows[0]["setting_name"], dt.Rows[1]["setting_name"]});
			Assert.Equal(2, dt.Rows.Count);
		}

		private static IList receiver(string a_user, string a_session)
		{
			ArrayList got=ArrayList.Synchronized(new ArrayList());
			StreamingSocketConnector connector=new StreamingSocketConnector(null);
			BroadcastReceiver receiver=new BroadcastReceiver(null);
			receiver.socketReceiver=connector;
			receiver.MessageReceived+=delegate(object a_sender, BroadcastReceiverEventArgs a_e) { got.Add(((InboxMessage)a_e.data).alertMessage); };
			connector.connect(ServiceNames.BROADCAST);
			receiver.setFilter(new InboxMessageFilter(a_user, a_session));
			return got;
		}

		private static InboxMessage message(string a_text, bool a_all, string a_user, string a_session)
		{
			InboxMessage msg=new InboxMessage();
			msg.messageType="Alert";
			msg.alertMessage=a_text;
			msg.sentToAll=a_all;
			if (a_user!=null) msg.sendUsers.Add(a_user);
			msg.sessionId=a_session;
			return msg;
		}

		[Fact]
		public void broadcastReachesTheReceiversWhoseFilterTakesIt()
		{
			IList first=receiver("U1", "S1");
			IList second=receiver("U2", "S2");
			IBroadcastCentre centre=(IBroadcastCentre)ObjectRepository.getServerService(ServiceNames.BROADCAST);
			centre.sendMsg(message("to U1", false, "u1", null));
			centre.sendMsg(message("to S2", false, "U1", "S2"));
			centre.sendMsg(message("to all", true, null, null));
			for (int i=0; i<250 && (first.Count<2 || second.Count<2); i++) Thread.Sleep(20);
			Assert.Equal(new object[]{"to U1", "to all"}, new ArrayList(first).ToArray());
			Assert.Equal(new object[]{"to S2", "to all"}, new ArrayList(second).ToArray());
		}
	}
}
