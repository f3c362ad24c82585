// Stands in for the application server (not in this repository): the console program that
// starts it. Usage: AppServer.exe [port]; the port, data file and backup folder default to the
// appSettings of AppServer.exe.config.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace appserver
{
	public class Program
	{
		public static void Main(string[] a_args)
		{
			string dir=AppDomain.CurrentDomain.BaseDirectory;
			string port=a_args.Length>0?a_args[0]:ConfigurationManager.AppSettings["port"];
			AppServerHost.start(port==null?16000:int.Parse(port),
				Path.Combine(dir, ConfigurationManager.AppSettings["dataFile"]??"AppServerData.xml"),
				Path.Combine(dir, ConfigurationManager.AppSettings["backupDir"]??"backup"));
			Console.WriteLine("MTS application server stand-in listening on 127.0.0.1:{0}", port??"16000");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
