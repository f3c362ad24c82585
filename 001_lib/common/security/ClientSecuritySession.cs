using System;
using System.Runtime.Remoting.Messaging;

namespace lib.security
{
	/// <summary>
	/// Who the client is on the server: it goes with every remote call in the call context.
	/// </summary>
	[Serializable]
	public class ClientSecuritySession : ILogicalThreadAffinative
	{
		public string user;
		public string site_id;
		public string session_id;

		public ClientSecuritySession()
		{
		}
	}
}
