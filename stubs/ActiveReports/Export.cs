// Stand-in for the export filters of ActiveReports (DataDynamics.ActiveReports.Export.Pdf,
// .Xls, .Html, .Rtf, .Text and .Tiff): each writes the document's text pages into the file it
// is given in the plainest form of its format: a PDF page of Courier lines, an Excel XML
// workbook with a worksheet a page and a row a line, an HTML page of <pre> blocks, an RTF
// document, plain text, or an uncompressed one-bit TIFF image a page.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace DataDynamics.ActiveReports.Export
{
	internal class PageWriter
	{
		internal static string[] lines(object a_page)
		{
			return ((string)a_page).Split(new string[]{"\r\n", "\n"}, StringSplitOptions.None);
		}

		internal static void writePdf(IList a_pages, string a_file)
		{
			MemoryStream ms = new MemoryStream();
			ArrayList offsets = new ArrayList();
			StringBuilder kids = new StringBuilder();
			for (int i=0; i<a_pages.Count; i++) {
				kids.Append(4 + 2 * i).Append(" 0 R ");
			}
			pdfObject(ms, offsets, "<< /Type /Catalog /Pages 2 0 R >>");
			pdfObject(ms, offsets, "<< /Type /Pages /Kids [" + kids + "] /Count " + a_pages.Count + " >>");
			pdfObject(ms, offsets, "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>");
			for (int i=0; i<a_pages.Count; i++) {
				pdfObject(ms, offsets, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
				StringBuilder text = new StringBuilder("BT /F1 9 Tf 11 TL 36 806 Td\n");
				foreach (string line in lines(a_pages[i])) {
					StringBuilder escaped = new StringBuilder();
					foreach (char c in line) {
						// In this stub, characters above 126 come out as '?', so non-ASCII text
						// such as Chinese names is lost in the PDF; ActiveReports' PdfExport draws
						// the report's own text with its fonts.
						escaped.Append(c > 126 ? '?' : c);
					}
					text.Append("(").Append(escaped.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
				}
				text.Append("ET");
				pdfObject(ms, offsets, "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream");
			}
			long xref = ms.Length;
			StringBuilder tail = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
			foreach (long offset in offsets) {
				tail.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
			}
			tail.Append("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			pdfWrite(ms, tail.ToString());
			File.WriteAllBytes(a_file, ms.ToArray());
		}

		private static void pdfObject(MemoryStream a_ms, ArrayList a_offsets, string a_body)
		{
			if (a_ms.Length == 0) {
				pdfWrite(a_ms, "%PDF-1.4\n");
			}
			a_offsets.Add(a_ms.Length);
			pdfWrite(a_ms, a_offsets.Count + " 0 obj\n" + a_body + "\nendobj\n");
		}

		private static void pdfWrite(MemoryStream a_ms, string a_text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(a_text);
			a_ms.Write(bytes, 0, bytes.Length);
		}

		internal static void writeXls(IList a_pages, string a_file)
		{
			// This stub writes an Excel XML spreadsheet (one string cell for each line of text),
			// whatever the file's extension; ActiveReports' XlsExport writes a binary Excel
			// workbook laid out from the report's cells.
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n");
			for (int i=0; i<a_pages.Count; i++) {
				sb.Append("<Worksheet ss:Name=\"Page ").Append(i + 1).Append("\"><Table>\n");
				foreach (string line in lines(a_pages[i])) {
					sb.Append("<Row><Cell><Data ss:Type=\"String\">").Append(SecurityElement.Escape(line)).Append("</Data></Cell></Row>\n");
				}
				sb.Append("</Table></Worksheet>\n");
			}
			File.WriteAllText(a_file, sb.Append("</Workbook>\n").ToString(), Encoding.UTF8);
		}

		internal static void writeHtml(IList a_pages, string a_file)
		{
			StringBuilder sb = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>\n");
			for (int i=0; i<a_pages.Count; i++) {
				sb.Append(i == 0 ? "" : "<hr>\n").Append("<pre>").Append(SecurityElement.Escape((string)a_pages[i])).Append("</pre>\n");
			}
			File.WriteAllText(a_file, sb.Append("</body></html>\n").ToString(), Encoding.UTF8);
		}

		internal static void writeRtf(IList a_pages, string a_file)
		{
			StringBuilder sb = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fmodern Courier New;}}\\f0\\fs18\n");
			for (int i=0; i<a_pages.Count; i++) {
				if (i != 0) {
					sb.Append("\\page\n");
				}
				foreach (string line in lines(a_pages[i])) {
					foreach (char c in line) {
						if (c == '\\' || c == '{' || c == '}') {
							sb.Append('\\').Append(c);
						} else if (c > 127) {
							sb.Append("\\u").Append((int)(short)c).Append('?');
						} else {
							sb.Append(c);
						}
					}
					sb.Append("\\par\n");
				}
			}
			File.WriteAllText(a_file, sb.Append("}\n").ToString(), Encoding.ASCII);
		}

		/// <summary>
		/// each page drawn on an A4 sheet at 96 dots an inch, written as one uncompressed
		/// black-and-white image (one strip, a set bit a white dot) of a multi-page TIFF file
		/// </summary>
		internal static void writeTiff(IList a_pages, string a_file)
		{
			const int width = 794, height = 1123, row_bytes = (width + 7) / 8;
			using (BinaryWriter writer = new BinaryWriter(File.Create(a_file)))
			using (Font font = new Font(FontFamily.GenericMonospace, 9F)) {
				writer.Write(new byte[]{(byte)'I', (byte)'I', 42, 0});
				writer.Write(8);
				for (int i=0; i<a_pages.Count; i++) {
					byte[] dots = new byte[row_bytes * height];
					using (Bitmap bitmap = new Bitmap(width, height))
					using (Graphics g = Graphics.FromImage(bitmap)) {
						g.Clear(Color.White);
						// This stub draws each page's plain text in a 9-point monospace font;
						// ActiveReports' TiffExport renders the report page as laid out, with its
						// fonts, lines and images.
						g.DrawString((string)a_pages[i], font, Brushes.Black, 48, 48);
						BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
						int[] argb = new int[width * height];
						Marshal.Copy(bits.Scan0, argb, 0, argb.Length);
						bitmap.UnlockBits(bits);
						for (int p=0; p<argb.Length; p++) {
							if ((argb[p] & 0xff) > 0x7f) {
								dots[p / width * row_bytes + p % width / 8] |= (byte)(0x80 >> (p % width % 8));
							}
						}
					}
					// the directory (2 + 9 * 12 + 4 bytes), then the dots
					long dir = writer.BaseStream.Position;
					long data = dir + 2 + 9 * 12 + 4;
					writer.Write((short)9);
					tiffEntry(writer, 256, 3, width);
					tiffEntry(writer, 257, 3, height);
					tiffEntry(writer, 258, 3, 1);
					tiffEntry(writer, 259, 3, 1);
					tiffEntry(writer, 262, 3, 1);
					tiffEntry(writer, 273, 4, (int)data);
					tiffEntry(writer, 277, 3, 1);
					tiffEntry(writer, 278, 3, height);
					tiffEntry(writer, 279, 4, dots.Length);
					writer.Write(i == a_pages.Count - 1 ? 0 : (int)(data + dots.Length));
					writer.Write(dots);
				}
			}
		}

		private static void tiffEntry(BinaryWriter a_writer, int a_tag, int a_type, int a_value)
		{
			a_writer.Write((short)a_tag);
			a_writer.Write((short)a_type);
			a_writer.Write(1);
			if (a_type == 3) {
				a_writer.Write((short)a_value);
				a_writer.Write((short)0);
			} else {
				a_writer.Write(a_value);
			}
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Pdf
{
	public class PdfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			DataDynamics.ActiveReports.Export.PageWriter.writePdf(a_document.Pages, a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Xls
{
	public class XlsExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			DataDynamics.ActiveReports.Export.PageWriter.writeXls(a_document.Pages, a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Html
{
	public class HtmlExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			DataDynamics.ActiveReports.Export.PageWriter.writeHtml(a_document.Pages, a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Rtf
{
	public class RtfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			DataDynamics.ActiveReports.Export.PageWriter.writeRtf(a_document.Pages, a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Text
{
	public class TextExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			a_document.writeText(a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Tiff
{
	public class TiffExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			DataDynamics.ActiveReports.Export.PageWriter.writeTiff(a_document.Pages, a_file);
		}
	}
}
