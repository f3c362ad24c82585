// Stand-in for the export filters of ActiveReports (DataDynamics.ActiveReports.Export.Pdf,
// .Xls, .Html, .Rtf, .Text and .Tiff): each writes the document's pages as plain text into
// the file it is given, whatever the format its name tells.
using System;

namespace DataDynamics.ActiveReports.Export.Pdf
{
	public class PdfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			a_document.writeText(a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Xls
{
	public class XlsExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			a_document.writeText(a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Html
{
	public class HtmlExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			a_document.writeText(a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Rtf
{
	public class RtfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document a_document, string a_file)
		{
			a_document.writeText(a_file);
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
			a_document.writeText(a_file);
		}
	}
}
