using System;

namespace lib.info
{
	/// <summary>
	/// The names the application server publishes its services under.
	/// </summary>
	public class ServiceNames
	{
		public const string SECURITY="SecurityService";
		public const string DB_ENGINE="DBEngine";
		public const string REPORT="ReportService";
		public const string FAX="FaxService";
		public const string SEQ_GENERATOR="SeqGenerator";
		public const string BROADCAST="BroadcastCentre";
	}
}
