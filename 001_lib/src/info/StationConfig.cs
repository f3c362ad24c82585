/*
 * Serializable field holders with no behaviour: StationConfig carries a station's user, language
 * and server connection choices, and StationAppearance carries background and disclaimer URLs per
 * language code plus a logo, a window size and login and status positions, each number defaulting
 * to -1.
 */
using System;

namespace lib.info
{
	/// <summary>
	/// Summary description for StationConfig.
	/// </summary>
	[Serializable()]public class StationConfig
	{
		public string userId;
		public string language;
        public string customServer;
        public string connection;
        public int customPort;

		public StationConfig()
		{
		}
	}

    [Serializable()]
    public class StationAppearance
    {
        public string urlBg_eng=null;
        public string urlBg_big5=null;
        public string urlBg_gb=null;
        public string urlDisclaimer_eng = null;
        public string urlDisclaimer_big5 = null;
        public string urlDisclaimer_gb = null;

        public string logo=null;
        public int width = -1;
        public int height=-1;

        public int login_x=-1;
        public int login_y=-1;

        public int status_x=-1;
        public int status_y=-1;
    }

}
