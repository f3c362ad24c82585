/*
 * Shows a compiled report in a docked report viewer, adds a save button to the viewer toolbar, and
 * exports the shown report in the format picked in a save dialog. Static entry points get the
 * compiled report bytes from the server report service, then print them, open them in a new
 * preview panel, or, when the PdfReporting feature is on, write a PDF and open it. The
 * exportFileFormats list is state shared across calls. init fills six entries, and
 * showReport(ReportData) may append a csv entry before the panel is shown. The Load handler joins
 * the entries into the dialog filter, and exportReport() maps the chosen filter back to its entry,
 * so the list order must match the filter order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Viewer;
using DataDynamics.ActiveReports.Design;
using DataDynamics.ActiveReports.Toolbar;
using DataDynamics.ActiveReports.Export.Pdf;
using DataDynamics.ActiveReports.Export.Rtf;
using DataDynamics.ActiveReports.Export.Html;
using DataDynamics.ActiveReports.Export.Text;
using DataDynamics.ActiveReports.Export.Xls;
using DataDynamics.ActiveReports.Export.Tiff;
using lib.exception;
using lib.util;
using lib.info;
using lib.data;
using lib.service;
using lib.ui.form;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewReportPreview.
	/// </summary>
	public class UIViewReportPreview : UIFunctionFormView
	{
		#region class members
		///  Required by the Visual Studio Designer and must not be removed
		private System.ComponentModel.Container components = null;
		
		///  the viewer of active report object
		public Viewer viewer;

		///  the file dialog
		private SaveFileDialog saveFileDialog;

		/// <summary>
		/// Summary description for ReportExportFileFormats.
		/// </summary>
		private IList exportFileFormats = new ArrayList();

		/// <summary>
		/// Set only by the non-PDF branch of showReport(ReportData) and read only by the csv
		/// export. The csv entry is added only in that branch, so this is non-null whenever csv can
		/// be chosen.
		/// </summary>
		private ReportData reportData = null;
		#endregion

		#region constructors
		///  Constructor
		public UIViewReportPreview()
		{
            InitializeComponent();
			// Must run after InitializeComponent, because it reads and changes viewer.Toolbar,
			// which is created there.
			init();
		}
		#endregion

        #region Dispose procedures
	    /// 
	    ///  Clean up any resources being used.
	    ///  
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.viewer = new DataDynamics.ActiveReports.Viewer.Viewer();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// viewer
			// 
			this.viewer.BackColor = System.Drawing.SystemColors.Control;
			this.viewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewer.Name = "viewer";
			this.viewer.ReportViewer.CurrentPage = 0;
			this.viewer.ReportViewer.MultiplePageCols = 3;
			this.viewer.ReportViewer.MultiplePageRows = 2;
			this.viewer.ReportViewer.RulerVisible = false;
			this.viewer.Size = new System.Drawing.Size(632, 416);
			this.viewer.TabIndex = 1;
			this.viewer.TableOfContents.Text = "";
			this.viewer.TableOfContents.Width = 200;
			this.viewer.Toolbar.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.viewer.ToolClick += new DataDynamics.ActiveReports.Toolbar.ToolClickEventHandler(this.viewer_ToolClick);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.FileName = "doc1";
			// 
			// UIViewReportPreview
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.viewer});
			this.Name = "UIViewReportPreview";
			this.Size = new System.Drawing.Size(632, 416);
			this.Load += new System.EventHandler(this.UIViewReportPreview_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region initialization
		/// <summary>
		/// initialize panel
		/// </summary>
		private void init() 
		{
			// Each entry is {format key, filter text}. An entry's list index is the dialog
			// FilterIndex minus one, and its key is what exportReport() switches on.
			exportFileFormats.Add(new string[]{"rpt", "Default|*.rpt"});
			exportFileFormats.Add(new string[]{"xls", "Excel|*.xls"});
			exportFileFormats.Add(new string[]{"html", "Html|*.html"});
			exportFileFormats.Add(new string[]{"pdf", "Pdf|*.pdf"});
			exportFileFormats.Add(new string[]{"rtf", "RichText|*.rtf"});
			exportFileFormats.Add(new string[]{"tif", "Tiff|*.tif"});

			ImageList images = viewer.Toolbar.Images;
			// The icon is appended, so its index is the last one, Count - 1, which the save button
			// uses below.
			images.Images.Add(ClientLib.getIcon("save.ico"));

			DataDynamics.ActiveReports.Toolbar.Button saveButton = new DataDynamics.ActiveReports.Toolbar.Button();
			saveButton.Caption = ClientInfo.msg("Btn.Save");
			saveButton.ToolTip = ClientInfo.msg("Btn.Save");
			saveButton.ImageIndex = images.Images.Count - 1;
			saveButton.ButtonStyle = ButtonStyle.ToolbarButton;
			// viewer_ToolClick recognizes the save button only by this id, so the two values must
			// stay equal.
			saveButton.Id = 1000;
			viewer.Toolbar.Tools.Add(saveButton);

			// Replaces the captions and tooltips of the viewer's built-in tools, matched by id,
			// with localized text. Ids not listed, including the save button's 1000, keep their
			// current text.
			ToolEnumerator e = viewer.Toolbar.Tools.GetEnumerator();
			while (e.MoveNext()) 
			{
				Tool tool = e.Current;
				switch (tool.Id)
				{
					case 0 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.TOC");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.TOC");
						break;
					}
					case 2 : {
						tool.Caption = ClientInfo.msg("Btn.Print");
						tool.ToolTip = ClientInfo.msg("Btn.Print");
						break;
					}
					case 4 : {
						tool.Caption = ClientInfo.msg("Btn.Copy");
						tool.ToolTip = ClientInfo.msg("Btn.Copy");
						// Besides the text, this tool is also explicitly made visible.
						tool.Visible = true;
						break;
					}
					case 6 : {
						tool.Caption = ClientInfo.msg("Btn.Find");
						tool.ToolTip = ClientInfo.msg("Btn.Find");
						break;
					}
					case 8 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.SinglePageView");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.SinglePageView");
						break;
					}
					case 9 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.MultiPageView");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.MultiPageView");
						break;
					}
					case 11 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomIn");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomIn");
						break;
					}
					case 12 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomOut");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomOut");
						break;
					}
					case 13 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomRatio");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomRatio");
						break;
					}
					case 15 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.PrevPage");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.PrevPage");
						break;
					}
					case 16 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.NextPage");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.NextPage");
						break;
					}
					case 17 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.CurrentPage");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.CurrentPage");
						break;
					}
					case 19 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.Backward");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.Backward");
						break;
					}
					case 20 : {
						tool.Caption = ClientInfo.msg("UIViewReportPreview.Forward");
						tool.ToolTip = ClientInfo.msg("UIViewReportPreview.Forward");
						break;
					}
				}
			}
		}
		#endregion

		#region static methods
		/// <summary>
		/// debug out
		/// </summary>
		private static void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut("UIViewReportPreview", a_msg, a_param);
		}

		/// <summary>
		/// print report
		/// </summary>
		/// <param name="a_param">report param to generate report</param>
		public static void printReport(ReportParam a_param)
		{
			// get report
			ReportData report_data = getReportData(a_param);
			// The bytes are loaded into a new report object that is never shown, so the report is
			// printed without opening a preview panel.
			MemoryStream ms = new MemoryStream(report_data.data);
			ms.Position = 0;

			lib.info.UIActiveReport ar = new lib.info.UIActiveReport();
			ar.activeReport.Document.Load(ms);
			ar.activeReport.Document.Print(false, true);
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_report">report</param>
		public static void showReport(lib.info.UIActiveReport a_report)
		{
			// The form is shown before the document is assigned, so the panel is already on screen
			// when the viewer gets its content.
			UIViewReportPreview panel = new UIViewReportPreview();
			UIMainForm.activeMainForm.showForm(UIForm.createForm(panel), true);
			panel.viewer.Document = a_report.activeReport.Document;
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_file_name">file name of compiled report</param>
		public static void showReport(string a_file_name)
		{
			UIViewReportPreview panel = new UIViewReportPreview();
			UIMainForm.activeMainForm.showForm(UIForm.createForm(panel), true);
			// The path is loaded as given. UIViewReportViewer checks that the file exists before
			// calling this.
			panel.viewer.Document.Load(a_file_name);
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_panel">panel to display the report in</param>
		/// <param name="a_report">report data</param>
		private static void showReport(UIViewReportPreview a_panel, byte[] a_report)
		{
			// The panel must be prepared by the caller: the csv entry has to be in
			// exportFileFormats before the form is shown, because the filter is built when the
			// panel loads.
			UIMainForm.activeMainForm.showForm(UIForm.createForm(a_panel), true);
			a_panel.retrieveReport(a_report);
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_data">report data</param>
		public static void showReport(ReportData a_data)
		{
			// The PDF is written to AppInfo.CurrentDirectory as savedFileName plus ".pdf".
			// Process.Start then opens it with the program associated with that extension, and no
			// preview panel is created.
			if(ClientInfo.CurrentFeature.PdfReporting)
			{
				MemoryStream ms = new MemoryStream(a_data.data);
				ms.Position = 0;

				lib.info.UIActiveReport ar = new lib.info.UIActiveReport();
				ar.activeReport.Document.Load(ms);
                String file = AppInfo.CurrentDirectory + @"/" + a_data.savedFileName + ".pdf";
				PdfExport pdf_export = new PdfExport();
				pdf_export.Export(ar.activeReport.Document, file);
				System.Diagnostics.Process.Start(file); 
			}
			else
			{
				UIViewReportPreview panel = new UIViewReportPreview();
				panel.reportData = a_data;
				// CSV export is offered only when the report carries its source data. It is added
				// here, before showReport(panel, ...) shows the form, so the Load handler includes
				// it in the filter.
				if (a_data.datasource != null) {
					panel.exportFileFormats.Add(new string[]{"csv", "CSV raw data|*.csv"});
				}
				showReport(panel, a_data.data);
			}
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_report_param">report param to compile report</param>
		public static void showReport(ReportParam a_report_param)
		{
			// getReportData overwrites exportFormat on the caller's ReportParam object.
			showReport(getReportData(a_report_param));
		}

		/// <summary>
		/// get compiled report with report engin
		/// </summary>
		/// <param name="a_report_param">report param</param>
		/// <returns>report data</returns>
		public static ReportData getReportData(ReportParam a_report_param)
		{
			IReportService service = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			// Forces the compiled report format on the caller's object so the returned bytes can
			// be loaded by Document.Load. Any format the caller set before is lost.
			a_report_param.exportFormat = ReportParam.ExportFormat.REPORT;
			return service.getReport(a_report_param);
		}

		/// <summary>
		/// get compiled report using SQL
		/// </summary>
		/// <param name="a_sqlkey">SQL key</param>
		/// <param name="a_param">report condition</param>
		/// <param name="a_report_param">report param to compile report</param>
		/// <returns>report data</returns>
		public static ReportData getReportData(String a_sqlkey, ParameterRow a_param, ReportParam a_report_param)
		{
			IReportService service = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			// The same overwrite of the caller's exportFormat happens here as in the
			// single-argument overload.
			a_report_param.exportFormat = ReportParam.ExportFormat.REPORT;
			return service.getReport(a_sqlkey, a_param, a_report_param);
		}
		#endregion

		#region interface
		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_data">compiled report</param>
		public void retrieveReport(byte[] a_data)
		{
			// Loading into viewer.Document replaces whatever report the panel was showing.
			MemoryStream ms = new MemoryStream(a_data);
			ms.Position = 0;
			viewer.Document.Load(ms);
		}

		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_report_param">report param to compile report</param>
		public void retrieveReport(ReportParam a_report_param)
		{
			retrieveReport(getReportData(a_report_param).data);
		}
		
		/// <summary>
		/// display report
		/// </summary>
		/// <param name="a_sqlkey">SQL key</param>
		/// <param name="a_param">report condition</param>
		/// <param name="a_report_param">report param to compile report</param>
		public void retrieveReport(String a_sqlkey, ParameterRow a_param, ReportParam a_report_param)
		{
			retrieveReport(getReportData(a_sqlkey, a_param, a_report_param).data);
		}
		#endregion

		#region export methods
		/// <summary>
		/// export report
		/// </summary>
		/// <param name="a_param">report param to generate the report to be exported</param>
		/// <param name="a_file">file name to be exported</param>
		/// <param name="a_export_format">format to export report to</param>
		public static void exportReport(lib.info.ReportParam a_param, string a_file, string a_export_format)
		{
			// get report
			ReportData report_data = getReportData(a_param);
			MemoryStream ms = new MemoryStream(report_data.data);
			ms.Position = 0;

			lib.info.UIActiveReport ar = new lib.info.UIActiveReport();
			ar.activeReport.Document.Load(ms);

			exportReport(ar.activeReport.Document, a_file, a_export_format);
		}

		/// <summary>
		/// export report
		/// </summary>
		/// <param name="a_doc">report to be exported</param>
		/// <param name="a_file">file name to be exported</param>
		/// <param name="a_export_format">format to export report to</param>
		private static void exportReport(Document a_doc, string a_file, string a_export_format)
		{
            // The keys must match the first element of the exportFileFormats entries. "txt" has a
            // case but no list entry, so only the public static overload can reach it. Any other
            // key, including "csv", throws AppException; for example, exportReport(param, "a.txt",
            // "txt") writes a text file, while "doc" throws.
            switch (a_export_format)
            {
                case "rpt": a_doc.Save(a_file); break;
                case "pdf": new PdfExport().Export(a_doc, a_file); break;
                case "xls": new XlsExport().Export(a_doc, a_file); break;
                case "html": new HtmlExport().Export(a_doc, a_file); break;
                case "rtf": new RtfExport().Export(a_doc, a_file); break;
                case "txt": new TextExport().Export(a_doc, a_file); break;
                case "tif": new TiffExport().Export(a_doc, a_file); break;
                default: throw new AppException("Error.NotSupportedReportExportFormat");
            }
		}

		/// <summary>
		/// export report
		/// </summary>
		private void exportReport()
		{
			// Clears the "doc1" default or the last chosen name, so the dialog opens with an empty
			// file name.
			this.saveFileDialog.FileName = "";
			if(saveFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) 
			{
				Cursor.Current = Cursors.WaitCursor;
				String file = this.saveFileDialog.FileName;
				// FilterIndex is 1-based. For example, picking the fourth filter, "Pdf", gives
				// FilterIndex 4, list index 3, and key "pdf".
				string export_format = ((string[])this.exportFileFormats[this.saveFileDialog.FilterIndex - 1])[0];
				switch(export_format) {
					case "csv":
						DataSet datasource = reportData.datasource as DataSet;
						// The data source may be a DataSet, whose first table is used, or a
						// DataTable. Any other type fails the cast, and the exception reaches
						// errHandle in viewer_ToolClick.
						DataTable datatable = datasource == null ? (DataTable)reportData.datasource : datasource.Tables[0];
						// File.Create replaces an existing file of the same name. Encoding.Default
						// is the system's default code page.
						Library.exportCsv(File.Create(file), datatable, Encoding.Default, null);
						break;
					default:
						exportReport(this.viewer.Document, file, export_format);
						break;
				}
				// Shown only if the export returns normally. Exceptions skip this line and are
				// reported by viewer_ToolClick.
				ClientLib.showMessage(this, ClientInfo.msg("Msg.ExportCompleted"));
			}    
		}
        #endregion

		#region event handlers
		/// <summary>
		/// Toolbar tool click event handler
		/// </summary>
		private void viewer_ToolClick(object sender, DataDynamics.ActiveReports.Toolbar.ToolClickEventArgs e)
		{
			try
			{
				// Only the save button added in init is handled here; clicks on other tools are
				// ignored by this handler.
				if (e.Tool.Id == 1000)
				{
					Cursor.Current = Cursors.WaitCursor;
					exportReport();
				}
			}
			catch (Exception ex)
			{
				// Catches failures from the dialog, the csv export and the report exports, and
				// reports them without closing the panel.
				ClientLib.errHandle(this, ex);
			}
			finally
			{
				// Resets the wait cursor on success, cancel or error alike.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Panel load event handler
		/// </summary>
		private void UIViewReportPreview_Load(object sender, System.EventArgs e)
		{
			// Joins the filter texts with "|". With the six default entries this gives
			// "Default|*.rpt|Excel|*.xls|...|Tiff|*.tif", which is six filters, or seven when csv
			// was added.
			StringBuilder sb = new StringBuilder();
			for (int i=0; i<this.exportFileFormats.Count; i++) {
				// The separator goes before every entry except the first, so the filter neither
				// starts nor ends with "|".
				if (i != 0) {
					sb.Append("|");
				}
				sb.Append(((string[])this.exportFileFormats[i])[1]);
			}
			this.saveFileDialog.Filter = sb.ToString();
		}
		#endregion
	}
}
