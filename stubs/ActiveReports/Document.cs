// Stand-in for DataDynamics.ActiveReports.Document.Document (the compiled report of
// ActiveReports): here a list of text pages that saves and loads itself as bytes, prints its
// pages on the printer stand-in and writes them as plain text for the exports.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace DataDynamics.ActiveReports.Document
{
	public class Document
	{
		/// the text of each page, in order
		private IList pages = new ArrayList();

		/// raised when the pages are replaced by Load, so a viewer shows them
		internal event EventHandler loaded;

		public IList Pages
		{
			get { return pages; }
		}

		/// <summary>
		/// reads the pages written by Save: a page count, then each page's text
		/// </summary>
		public void Load(Stream a_stream)
		{
			BinaryReader reader = new BinaryReader(a_stream, Encoding.UTF8);
			pages.Clear();
			int count = reader.ReadInt32();
			for (int i=0; i<count; i++) {
				pages.Add(reader.ReadString());
			}
			if (loaded != null) {
				loaded(this, EventArgs.Empty);
			}
		}

		public void Load(string a_file)
		{
			using (FileStream fs = File.OpenRead(a_file)) {
				Load(fs);
			}
		}

		public void Save(Stream a_stream)
		{
			BinaryWriter writer = new BinaryWriter(a_stream, Encoding.UTF8);
			writer.Write(pages.Count);
			foreach (string page in pages) {
				writer.Write(page);
			}
			writer.Flush();
		}

		public void Save(string a_file)
		{
			using (FileStream fs = File.Create(a_file)) {
				Save(fs);
			}
		}

		/// <summary>
		/// prints the pages on the printer stand-in (Printer); it has one printer only, so there
		/// is no print dialog or status to show
		/// </summary>
		public void Print(bool a_show_print_dialog, bool a_show_status_dialog)
		{
			writeText(Printer.newJobFile());
		}

		/// <summary>
		/// writes the pages as plain text, a form feed between two pages
		/// </summary>
		internal void writeText(string a_file)
		{
			StringBuilder sb = new StringBuilder();
			for (int i=0; i<pages.Count; i++) {
				if (i != 0) {
					sb.Append('\f');
				}
				sb.Append((string)pages[i]);
			}
			File.WriteAllText(a_file, sb.ToString());
		}
	}
}
