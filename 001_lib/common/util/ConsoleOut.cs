using System;
using System.IO;
using System.Text;

namespace lib.util
{
	/// <summary>
	/// The log written to the console error stream, copied line by line into a file
	/// (Library.logConsole). With DEBUG the debug lines go to the file too; with TIME the file is
	/// named by the date and time it was opened, so each run has its own file, where without it
	/// the runs of a day share one.
	/// </summary>
	public class ConsoleOut : TextWriter
	{
		public const int DEBUG=1;
		public const int TIME=2;

		private TextWriter console;
		private TextWriter file;
		private int flags;

		public ConsoleOut(TextWriter a_console, TextWriter a_file, int a_flags)
		{
			console=a_console;
			file=a_file;
			flags=a_flags;
		}

		public override Encoding Encoding
		{
			get { return file.Encoding; }
		}

		public override void Write(char a_value)
		{
			console.Write(a_value);
			file.Write(a_value);
		}

		public override void WriteLine(string a_value)
		{
			console.WriteLine(a_value);
			if ((flags&DEBUG)!=0 || a_value==null || a_value.IndexOf(" DEBUG [")<0)
			{
				file.WriteLine(a_value);
				file.Flush();
			}
		}

		public void closeFile()
		{
			file.Close();
		}
	}
}
