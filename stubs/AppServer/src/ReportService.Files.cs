// Stands in for the application server's report service (not in this repository): its files
// folder, where the client uploads interface files and downloads exports, and the loader and
// writer programs (InterfacePrograms) run over it.
using System;
using System.IO;

using lib.data;

namespace appserver
{
	public partial class ReportService
	{
		public void uploadFile(byte[] a_data, string a_folder, string a_file_name)
		{
			lock (data)
			{
				data.currentSession();
				string file=InterfacePrograms.path(a_folder, a_file_name);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, a_data);
			}
		}

		public byte[] downloadFile(string a_folder, string a_file_name)
		{
			lock (data)
			{
				data.currentSession();
				return File.ReadAllBytes(InterfacePrograms.path(a_folder, a_file_name));
			}
		}

		public string runFoxScript(string a_program, ParameterRow a_param)
		{
			lock (data)
			{
				data.currentSession();
				return new InterfacePrograms(data).run(a_program, a_param);
			}
		}
	}
}
