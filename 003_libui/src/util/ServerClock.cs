using System;

using lib.util;

namespace lib.ui.util
{
	/// <summary>
	/// The application server's time: read from the server once, when the clock is made, then
	/// advanced by this PC's clock.
	/// </summary>
	public class ServerClock
	{
		private DateTime serverTime;
		private DateTime localTime;

		public ServerClock()
		{
			serverTime=ClientLib.getServerSysDateTime();
			localTime=DateTime.UtcNow;
		}

		public DateTime getServerTime()
		{
			return serverTime+(DateTime.UtcNow-localTime);
		}
	}
}
