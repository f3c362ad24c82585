using System;
using System.IO;

using lib.security;

namespace lib.info
{
	/// <summary>
	/// The client's connection and session state.
	/// </summary>
	public class AppInfo
	{
		public const string SESSION_CONTEXT="lib.security.ClientSecuritySession";

		public static string CurrentDirectory=AppDomain.CurrentDomain.BaseDirectory;
		public static string HostRemoting="127.0.0.1";
		public static string ChannelRemoting="tcp";
		public static int PortRemoting=16000;
		public static object CurrentEncryptionKey=null;
		public static bool isRemotingDataCompressed=false;
		public static bool isRemotingDataEncrypted=false;

		private static ClientSecuritySession defaultSecuritySession=null;

		/// <summary>
		/// The folder of setup files beside the program.
		/// </summary>
		public static string DirectorySystemSetup
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemSetup"); }
		}

		/// <summary>
		/// The folder where reports are saved, beside the program; where the report viewer looks first.
		/// </summary>
		public static string DirectorySavedReport
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SavedReport"); }
		}

		/// <summary>
		/// The session of the logged-on user, set at login.
		/// </summary>
		public static ClientSecuritySession DefaultSecuritySession
		{
			get { return defaultSecuritySession; }
			set
			{
				defaultSecuritySession=value;
				System.Runtime.Remoting.Messaging.CallContext.SetData(SESSION_CONTEXT, value);
			}
		}

		/// <summary>
		/// The session the calls of this client go with: the default session.
		/// </summary>
		public static ClientSecuritySession CurrentSecuritySession
		{
			get { return defaultSecuritySession; }
		}
	}
}
