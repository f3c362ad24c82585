using System;

namespace lib.remote
{
	/// <summary>
	/// Where the services of a site are: the server, its channel and its port. An empty value
	/// keeps the one the client connected with.
	/// </summary>
	[Serializable]
	public class RemoteInfo
	{
		public string serverName;
		public string channel;
		public int servicePort;

		public RemoteInfo()
		{
		}
	}

	/// <summary>
	/// One server of ClientConfig.xml that the login screen offers.
	/// </summary>
	[Serializable]
	public class ClientConnectionInfo
	{
		public string name;
		public string channel="tcp";
		public string serverName;
		public int servicePort;
		public bool showCustomServer;
		public string connectMode;

		public ClientConnectionInfo()
		{
		}
	}
}
