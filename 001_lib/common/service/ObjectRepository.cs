using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;

using lib.info;

namespace lib.service
{
	/// <summary>
	/// Gives the client the application server's services over .NET Remoting.
	/// </summary>
	public class ObjectRepository
	{
		private static bool hostInitialized=false;
		private static object hostLock=new object();

		/// <summary>
		/// Registers the client's tcp channel; later calls do nothing.
		/// </summary>
		public static void initServiceHost()
		{
			lock (hostLock)
			{
				if (hostInitialized) return;
				IDictionary props=new Hashtable();
				props["name"]="lib.client.tcp";
				props["port"]=0;
				BinaryServerFormatterSinkProvider serverProvider=new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel=System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
				ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider), false);
				hostInitialized=true;
			}
		}

		public static object getServerService(string a_service_name)
		{
			return getServerService(a_service_name, AppInfo.HostRemoting, AppInfo.PortRemoting);
		}

		/// <summary>
		/// The remote object tcp://a_server:a_port/a_service_name. The current security session
		/// goes with the calls of this thread, so the server knows who calls.
		/// </summary>
		public static object getServerService(string a_service_name, string a_server, int a_port)
		{
			initServiceHost();
			if (AppInfo.CurrentSecuritySession!=null)
				CallContext.SetData(AppInfo.SESSION_CONTEXT, AppInfo.CurrentSecuritySession);
			string url=(lib.util.Library.isEmpty(AppInfo.ChannelRemoting)?"tcp":AppInfo.ChannelRemoting)+"://"+a_server+":"+a_port+"/"+a_service_name;
			return Activator.GetObject(typeof(MarshalByRefObject), url);
		}
	}
}
