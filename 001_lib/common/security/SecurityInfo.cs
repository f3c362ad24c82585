using System;

namespace lib.security
{
	/// <summary>
	/// What the server tells a client before it logs in: the new session and how to hash and
	/// encipher the password for it.
	/// </summary>
	[Serializable]
	public class SecurityServiceBeforeLoginInfo
	{
		public string sessionId;
		public DateTime createTime;
		public string hashMethod;
		public string site_id;
		public string station_id;
		public string user;
		public string lang;

		public SecurityServiceBeforeLoginInfo()
		{
		}
	}

	/// <summary>
	/// A session on the server.
	/// </summary>
	[Serializable]
	public class SecuritySession
	{
		public string session_id;
		public string user;
		public string site_id;
		public string station_id;
		public string login_station_remark;
		public DateTime login_time;

		public SecuritySession()
		{
		}

		public ClientSecuritySession createClientSecuritySession()
		{
			ClientSecuritySession session=new ClientSecuritySession();
			session.user=user;
			session.site_id=site_id;
			session.session_id=session_id;
			return session;
		}
	}

	/// <summary>
	/// The result of a login.
	/// </summary>
	[Serializable]
	public class SecurityServiceLoginInfo
	{
		public SecuritySession session;
		public object encryptionKey;
		public bool compressed;
		public bool encrypted;
		public bool alertChangePassword;
		public bool forceChangePassword;
		public DateTime expiryDate;
		public Version serverCLRVersion;
		public string systemName;

		public SecurityServiceLoginInfo()
		{
		}
	}
}
