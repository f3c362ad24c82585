// Stand-in for DataDynamics.ActiveReports.Document.Document (the compiled report of
// ActiveReports): here a list of text pages that saves and loads itself as bytes, prints its
// pages and writes them as plain text for the exports.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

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
		/// prints one page of text per sheet to the default printer, or to the one chosen
		/// in the print dialog
		/// </summary>
		public void Print(bool a_show_print_dialog, bool a_show_status_dialog)
		{
			if (pages.Count == 0) {
				return;
			}
			PrintDocument print_doc = new PrintDocument();
			if (a_show_print_dialog) {
				PrintDialog dialog = new PrintDialog();
				dialog.Document = print_doc;
				if (dialog.ShowDialog() != DialogResult.OK) {
					return;
				}
			}
			if (a_show_status_dialog) {
				print_doc.PrintController = new PrintControllerWithStatusDialog(new StandardPrintController());
			} else {
				print_doc.PrintController = new StandardPrintController();
			}
			int index = 0;
			using (Font font = new Font(FontFamily.GenericMonospace, 9F)) {
				print_doc.PrintPage += delegate(object a_sender, PrintPageEventArgs a_e) {
					a_e.Graphics.DrawString((string)pages[index], font, Brushes.Black, a_e.MarginBounds);
					index++;
					a_e.HasMorePages = index < pages.Count;
				};
				print_doc.Print();
			}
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
