// Stand-in for the printer that ActiveReports prints on: there is no printer here, so each print
// job is a text file (pages parted by form feeds) in the spool folder: the folder that the
// environment setting MTS_PRINTER_DIR names, else "printer" in the temporary folder.
using System;
using System.IO;

namespace DataDynamics.ActiveReports.Document
{
	internal class Printer
	{
		/// <summary>
		/// the file of a new print job in the spool folder
		/// </summary>
		internal static string newJobFile()
		{
			string dir = Environment.GetEnvironmentVariable("MTS_PRINTER_DIR");
			if (String.IsNullOrEmpty(dir)) {
				dir = Path.Combine(Path.GetTempPath(), "printer");
			}
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, "job_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt");
		}
	}
}
