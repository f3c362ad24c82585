using System;
using System.Collections;

namespace lib.util
{
	/// <summary>
	/// A program's version: the version number, the version of its files (compared at login with
	/// the server's) and, from the server, the upgrade settings in info.
	/// </summary>
	[Serializable]
	public class AppVersion
	{
		public Version version;
		public Version filesVersion;
		public IDictionary info=new Hashtable();

		public AppVersion()
		{
		}

		public string getVersionNo()
		{
			return version==null?"":version.ToString();
		}
	}

	/// <summary>
	/// The client's files are older than the server says they must be.
	/// </summary>
	[Serializable]
	public class VersionTooOldException : lib.exception.AppException
	{
		public VersionTooOldException(string a_client_version, string a_server_version) : base("Error.VersionTooOld", a_client_version, a_server_version)
		{
		}

		protected VersionTooOldException(System.Runtime.Serialization.SerializationInfo a_info, System.Runtime.Serialization.StreamingContext a_context) : base(a_info, a_context)
		{
		}
	}
}
