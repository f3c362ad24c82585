using System.Reflection;
using lib.info;
using lib.util;

namespace mts.info
{
	/// <summary>
	/// The program's own settings.
	/// </summary>
	public class MTSInfo
	{
		public const string SYSTEM_NAME="MTS";

		/// <summary>
		/// Logs which program and version starts.
		/// </summary>
		public static void initSetting()
		{
			Library.logMessage("MTSInfo", "{0} v{1}", SYSTEM_NAME, Library.getAssemblyVersionInfo(Assembly.GetExecutingAssembly()).getVersionNo());
		}
	}

	/// <summary>
	/// The program's client settings.
	/// </summary>
	public class MTSClientInfo
	{
		/// <summary>
		/// The windows show the program's icon until the server names the system's own.
		/// </summary>
		public static void initSetting()
		{
			ClientInfo.IconForm=ClientLib.getIcon("mts.ico");
		}
	}

	/// <summary>
	/// Runs once the user has logged in and the DB engine is there: the system setting is read
	/// afresh and the base currency is logged.
	/// </summary>
	public class MTSClientSetupSetting : IClientSetupSetting
	{
		public MTSClientSetupSetting()
		{
		}

		public void initSetupSetting()
		{
			ClientInfo.resetSystemSetting();
			Library.logMessage(this, "base currency {0}", ClientInfo.BaseCcy);
		}
	}

	/// <summary>
	/// The lookup definitions of the program: lookup_client.xml and lookup_param.xml, embedded
	/// in mts.exe beside this class.
	/// </summary>
	public class MTSLookupTableProcessor : LookupTableProcesser
	{
		public MTSLookupTableProcessor()
		{
		}
	}

	/// <summary>
	/// The names of the program's own server services.
	/// </summary>
	public class MTSServiceNames
	{
		public const string OrderFlowManager="OrderFlowManager";
	}
}
