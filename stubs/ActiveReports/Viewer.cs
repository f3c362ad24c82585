// Stand-in for DataDynamics.ActiveReports.Viewer.Viewer (the report viewer control of
// ActiveReports): a toolbar over a read-only text box that shows the document's current page.
// Its own tools print, copy the page and turn to the previous or next page; every tool click,
// the caller's own buttons among them, is raised as ToolClick.
using System;
using System.Drawing;
using System.Windows.Forms;
using DataDynamics.ActiveReports.Toolbar;

namespace DataDynamics.ActiveReports.Viewer
{
	/// <summary>
	/// the page view's settings; the stand-in shows one page at a time, so the multi-page
	/// layout and ruler settings are only kept
	/// </summary>
	public class ReportViewer
	{
		private Viewer viewer;
		private int currentPage;
		public int MultiplePageCols;
		public int MultiplePageRows;
		public bool RulerVisible;

		internal ReportViewer(Viewer a_viewer)
		{
			viewer = a_viewer;
		}

		/// the index of the page shown, from 0
		public int CurrentPage
		{
			get { return currentPage; }
			set
			{
				currentPage = value;
				viewer.showPage();
			}
		}
	}

	/// <summary>
	/// the table of contents pane's settings, only kept: text pages carry no headings
	/// </summary>
	public class TableOfContents
	{
		public string Text;
		public int Width;
	}

	public class Viewer : UserControl
	{
		private const int TOOL_PRINT = 2;
		private const int TOOL_COPY = 4;
		private const int TOOL_PREV_PAGE = 15;
		private const int TOOL_NEXT_PAGE = 16;

		private DataDynamics.ActiveReports.Document.Document document;
		private ReportViewer reportViewer;
		private TableOfContents tableOfContents = new TableOfContents();
		private DataDynamics.ActiveReports.Toolbar.Toolbar toolbar = new DataDynamics.ActiveReports.Toolbar.Toolbar();
		private TextBox pageText = new TextBox();

		public event ToolClickEventHandler ToolClick;

		public Viewer()
		{
			reportViewer = new ReportViewer(this);
			pageText.Multiline = true;
			pageText.ReadOnly = true;
			pageText.WordWrap = false;
			pageText.ScrollBars = ScrollBars.Both;
			pageText.Font = new Font(FontFamily.GenericMonospace, 9F);
			pageText.Dock = DockStyle.Fill;
			toolbar.Dock = DockStyle.Top;
			toolbar.toolClicked += new ToolClickEventHandler(toolbar_ToolClicked);
			addTool(TOOL_PRINT, "Print");
			addTool(TOOL_COPY, "Copy");
			addTool(TOOL_PREV_PAGE, "Previous Page");
			addTool(TOOL_NEXT_PAGE, "Next Page");
			Controls.Add(pageText);
			Controls.Add(toolbar);
			Document = new DataDynamics.ActiveReports.Document.Document();
		}

		private void addTool(int a_id, string a_caption)
		{
			DataDynamics.ActiveReports.Toolbar.Button tool = new DataDynamics.ActiveReports.Toolbar.Button();
			tool.Id = a_id;
			tool.Caption = a_caption;
			tool.ToolTip = a_caption;
			toolbar.Tools.Add(tool);
		}

		public ReportViewer ReportViewer
		{
			get { return reportViewer; }
		}

		public TableOfContents TableOfContents
		{
			get { return tableOfContents; }
		}

		public DataDynamics.ActiveReports.Toolbar.Toolbar Toolbar
		{
			get { return toolbar; }
		}

		/// the document shown; loading pages into it shows its first page
		public DataDynamics.ActiveReports.Document.Document Document
		{
			get { return document; }
			set
			{
				if (document != null) {
					document.loaded -= new EventHandler(document_Loaded);
				}
				document = value;
				document.loaded += new EventHandler(document_Loaded);
				reportViewer.CurrentPage = 0;
			}
		}

		internal void showPage()
		{
			int page = reportViewer.CurrentPage;
			if (page >= 0 && page < document.Pages.Count) {
				pageText.Lines = ((string)document.Pages[page]).Split(new string[]{"\r\n", "\n"}, StringSplitOptions.None);
			} else {
				pageText.Text = "";
			}
		}

		private void document_Loaded(object sender, EventArgs e)
		{
			reportViewer.CurrentPage = 0;
		}

		private void toolbar_ToolClicked(object sender, ToolClickEventArgs e)
		{
			Tool tool = e.Tool;
			switch (tool.Id) {
				case TOOL_PRINT:
					document.Print(true, true);
					break;
				case TOOL_COPY:
					if (pageText.Text.Length > 0) {
						Clipboard.SetText(pageText.Text);
					}
					break;
				case TOOL_PREV_PAGE:
					if (reportViewer.CurrentPage > 0) {
						reportViewer.CurrentPage--;
					}
					break;
				case TOOL_NEXT_PAGE:
					if (reportViewer.CurrentPage < document.Pages.Count - 1) {
						reportViewer.CurrentPage++;
					}
					break;
			}
			if (ToolClick != null) {
				ToolClick(this, new ToolClickEventArgs(tool));
			}
		}
	}
}
