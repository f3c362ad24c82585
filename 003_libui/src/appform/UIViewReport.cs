/*
 * Collects the conditions for one report in a single-row parameter table and sort combo, then
 * either starts a preview or, in setting mode, returns those conditions to a dialog caller. The
 * key constructor runs initReportKey, which builds the grid columns and sort items from the report
 * definition and merges that schema into dataSetParam, then init adds the one row. The report
 * button commits grid edits first. Outside setting mode it validates the row through
 * createReportParam and shows the preview. In setting mode callers call setSettingModeEnabled
 * before showing the dialog and read getSettingDataSet after it closes with OK.
 */
using System;
using lib.info;
using lib.util;
using lib.ui.control;
using System.Windows.Forms;
using System.Collections;
using System.Data;

namespace lib.ui.appform
{
	/// <summary>
	/// 리포트 조건 설정
	/// </summary>
	public class UIViewReport : lib.ui.form.UIFunctionFormView
	{
		protected DataSet dataSetParam;
		protected DataTable tableParam;
		private UIGrid gridParam;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ComboBox comboSort;
		private IList exportFileFormats = new ArrayList();
		private UIButton btnReport;
		private UIButton btnExit;
		private UILabel uiLabel1;

		private string reportKey = null;
		private bool isSettingMode = false;

		public UIViewReport()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			init();
		}

		public UIViewReport(string a_report_key)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The key is applied before init, so the merged parameter columns already exist when
			// the single row is added.
			initReportKey(a_report_key);
			init();
		}

		/// <summary> 파라미터 리포트 설정
		/// </summary>
		public void initReportKey(string a_report_key)
		{
			reportKey = a_report_key;

			IEnumerable params_rows = ClientInfo.reportParam(a_report_key);
			this.gridParam.gridAttribute.initSelectionCriteria(params_rows);

			// Sort Init
			IEnumerable sort_rows = ClientInfo.reportSort(a_report_key);
			// With no sort list, every control tagged "SORT" (the label and the combo) is hidden.
			if (sort_rows == null)
			{
				Library.setControlsVisible(this, "SORT", false);
			}
			else
			{
				// Visibility and SelectedIndex are set on each pass, so the first added item ends
				// up selected; a non-null but empty list leaves visibility as it was.
				foreach (DataRow row in sort_rows)
				{
					Library.setControlsVisible(this, "SORT", true);
					comboSort.Items.Add(new ReportSortItem(row["name"].ToString(),
						row["caption"].ToString()));
					comboSort.SelectedIndex = 0;
				}
			}

			DataTable table = this.gridParam.gridAttribute.getDataTable();
			// Giving the grid's table the same name as tableParam makes Merge add its columns to
			// tableParam rather than add a second table.
			table.TableName = tableParam.TableName;
			dataSetParam.Merge( table );

			this.gridParam.initSelectionCriteria(ClientInfo.msg("UIViewReport.Criteria"));
		}

		private void init()
		{
			// Only one row is kept; the other methods always read Rows[0].
			tableParam.Rows.Add(tableParam.NewRow());
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Janus.Windows.GridEX.GridEXLayout grdSum_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.dataSetParam = new System.Data.DataSet();
			this.tableParam = new System.Data.DataTable();
			this.gridParam = new lib.ui.control.UIGrid();
			this.btnReport = new lib.ui.control.UIButton();
			this.btnExit = new lib.ui.control.UIButton();
			this.comboSort = new System.Windows.Forms.ComboBox();
			this.uiLabel1 = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSetParam
			// 
			this.dataSetParam.DataSetName = "VFPData";
			this.dataSetParam.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSetParam.Tables.AddRange(new System.Data.DataTable[] {
																											  this.tableParam});
			// 
			// tableParam
			// 
			this.tableParam.TableName = "param";
			// 
			// gridParam
			// 
			this.gridParam.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridParam.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridParam.DataSource = this.tableParam;
			grdSum_DesignTimeLayout.LayoutString = @"<GridEXLayoutData><RootTable><Caption>param</Caption><GroupCondition ID="""" /><Key>param</Key></RootTable></GridEXLayoutData>";
			this.gridParam.DesignTimeLayout = grdSum_DesignTimeLayout;
			this.gridParam.gridAttribute.allowAddNew = false;
			this.gridParam.gridAttribute.allowDelete = false;
			this.gridParam.gridAttribute.showRecordNavigator = false;
			this.gridParam.Location = new System.Drawing.Point(8, 8);
			this.gridParam.Name = "gridParam";
			this.gridParam.Size = new System.Drawing.Size(380, 196);
			this.gridParam.TabIndex = 0;
			// 
			// btnReport
			// 
			this.btnReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReport.imageSize = new System.Drawing.Size(24, 24);
			this.btnReport.Location = new System.Drawing.Point(236, 212);
			this.btnReport.Name = "btnReport";
			this.btnReport.TabIndex = 1;
			this.btnReport.Text = "=Btn.Report";
			this.btnReport.Click += new System.EventHandler(this.tbPreview_ActionPerformed);
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExit.imageSize = new System.Drawing.Size(24, 24);
			this.btnExit.Location = new System.Drawing.Point(316, 212);
			this.btnExit.Name = "btnExit";
			this.btnExit.TabIndex = 2;
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// comboSort
			// 
			this.comboSort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboSort.Location = new System.Drawing.Point(64, 212);
			this.comboSort.Name = "comboSort";
			this.comboSort.Size = new System.Drawing.Size(168, 21);
			this.comboSort.TabIndex = 3;
			this.comboSort.Tag = "SORT";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.uiLabel1.Location = new System.Drawing.Point(8, 212);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(52, 23);
			this.uiLabel1.TabIndex = 4;
			this.uiLabel1.Tag = "SORT";
			this.uiLabel1.Text = "=SortBy";
			// 
			// UIViewReport
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							this.uiLabel1,
																																							this.comboSort,
																																							this.btnExit,
																																							this.btnReport,
																																							this.gridParam});
			this.Name = "UIViewReport";
			this.Size = new System.Drawing.Size(396, 244);
			this.Load += new System.EventHandler(this.UIViewReport_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Binding manager for tableParam, used to push a pending grid edit into the row.
		/// </summary>
		private BindingManagerBase currentBindingContext { get { return this.BindingContext[tableParam]; } }

		/// <summary> 검색조건을 설정하는 경우 로직을 셋업
		/// </summary>
		public void setSettingModeEnabled(DataRow a_param_row, string a_sort_name)
		{
			btnReport.Text = ClientInfo.msg("Btn.OK");
			isSettingMode = true;
			// Pending edits are committed and accepted before the row is overwritten with the
			// saved values.
			endContext();

			DataRow row = tableParam.Rows[0];

			// 데이터행 재할당
			if (a_param_row != null)
			{
				lib.util.Library.copyDataRow(a_param_row, row);
			}

			// 오늘 (DateTime Type) 날짜 할당
			IEnumerable params_rows = ClientInfo.reportParam(reportKey);
			if (params_rows != null)
			{
				DateTime sys_date = ClientLib.getServerSysDate();

				foreach (DataRow param_row in params_rows)
				{
					// For date parameters whose default is SYSDATE or that are optional, the
					// server date replaces the value, including one just copied from a_param_row.
					if (param_row["data_type"].ToString() == "D")
					{
						if (param_row["default"].ToString() == "SYSDATE" ||
							param_row["chk_value"].ToString() == "OPTIONAL")
						{
							row[param_row["col_name"].ToString()] = sys_date;
							gridParam.RootTable.Columns[param_row["col_name"].ToString()].EditType = Janus.Windows.GridEX.EditType.Default;
						}
					}
				}
			}
			// Accepting here marks the seeded values as unchanged.
			tableParam.AcceptChanges();

			// 정렬 항목 할당
			foreach (UIViewReport.ReportSortItem item in comboSort.Items)
			{
				// If several items share the name, the last one wins; with no match the first item
				// stays selected.
				if (item != null && item.name == a_sort_name)
				{
					comboSort.SelectedItem = item;
				}
			}
		}

		private void endContext()
		{
			currentBindingContext.EndCurrentEdit();

			// Accepting after EndCurrentEdit makes the committed values the baseline of the data
			// set.
			dataSetParam.AcceptChanges();
		}

		/// <summary> 레포트 호출 조건 생성
		/// </summary>
		public static ReportParam createReportParam(string a_func_id, DataTable a_param_table)
		{
			// Access is checked first; the report key is the function's func_class_init_param, not
			// the function id.
			UIMainForm.activeMainForm.checkFunctionAccess(a_func_id);
			UIMainFormTaskAction fun = UIMainForm.activeMainForm.getFunctionAccessAction(a_func_id);
			string report_key = fun.func_class_init_param;

			lib.data.ParameterRow param = lib.data.ParameterRow.createParameterRow(a_param_table.Rows[0]);
			IEnumerable params_rows = ClientInfo.reportParam(report_key);

			if (params_rows != null)
			{
				foreach (DataRow row in params_rows)
				{
					String caption = ClientLib.getLocalizedString(row["caption"].ToString());
					String col_name = row["col_name"].ToString();
					object value = a_param_table.Rows[0][col_name];

					// Empty value: an OPTIONAL parameter is sent as null, one with no where_cond
					// raises Error.NullValue with the localized caption, and one with a where_cond
					// is passed over without being added.
					if (Library.isEmpty(value))
					{
						// 조건 검증
						if (row["chk_value"].ToString() == "OPTIONAL")
						{
							param.addNullParameter(col_name);
						} else if (Library.isEmpty(row["where_cond"]))
						{
							throw new lib.exception.AppException("Error.NullValue", new string[]{caption});
						}
						
					}
					else
					{
						// 시간유형 조건 검증
						if (row["chk_value"].ToString() == "TIME" &&
							!Library.isValidDateTimeFormat(value, "HH:mm:ss"))
						{
							// TIME parameters must match HH:mm:ss; otherwise Error.InvalidValue is
							// raised with the caption.
							throw new lib.exception.AppException("Error.InvalidValue", new string[]{caption});
						}
					}
				}
			}
			
			// 사용자 필터링 파라미터
			param.addParameter("sys_current_user", ClientInfo.CurrentLogonUser);
			
			ReportParam report_param = new ReportParam();
			report_param.reportKey = report_key;
			report_param.reportParam = param;
			report_param.reportTitle = fun.eng_name;
			report_param.reportLanguage = ClientInfo.CurrentLanguage;

			IEnumerable sort_rows = ClientInfo.reportSort(report_key);
			if (sort_rows != null)
			{
				foreach (DataRow row in sort_rows)
				{
					// The first sort row is the default sort; the preview button replaces it with
					// the combo's choice.
					report_param.reportSortName = row["name"].ToString();
					break;
				}
			}

			return report_param;
		}

		/// <summary> 설정 다이얼로그 박스를 오픈한 경우에 리턴할 검색조건값을 설계
		/// </summary>
		public DataSet getSettingDataSet()
		{
			// Only values that differ from their column defaults are kept. A column whose
			// DefaultValue and value are both DBNull is dropped, while a value of 5 against a
			// DBNull default is kept.
			DataSet source = new DataSet();
			DataTable table = tableParam.Copy();

			// 테이블 체계 변경 : Default 값과 다른 경우에만 칼럼 보관토록 함
			if (table.Rows.Count == 0)
			{
				// With no row there is nothing to compare, so every column is removed.
				for (int i = table.Columns.Count - 1; i >= 0; i--)
				{
					table.Columns.RemoveAt(i);
				}
			}
			else
			{
				DataRow row = table.Rows[0];
				for (int i = table.Columns.Count - 1; i >= 0; i--)
				{
					DataColumn column = table.Columns[i];
					if (object.Equals(column.DefaultValue, row[column]))
					{
						table.Columns.RemoveAt(i);
						continue;
					}
				}
			}

			table.TableName = "param";
			source.Tables.Add(table);

			// A second table, "sort", holds one row whose name is the selected item's name, or
			// DBNull when nothing is selected.
			table = new DataTable();
			table.Columns.Add("name", typeof(String));
			table.Rows.Add(table.NewRow());

			ReportSortItem sort_item = comboSort.SelectedItem as ReportSortItem;
			if (sort_item != null)
			{
				table.Rows[0]["name"] = sort_item.name;
			}

			table.TableName = "sort";
			source.Tables.Add(table);
			source.AcceptChanges();

			return source;
		}

		private void tbPreview_ActionPerformed(System.Object sender, System.EventArgs e)
		{
			// Grid edits are committed before the row is read in either mode.
			endContext();

			// In setting mode the host dialog closes with OK and the caller collects the values
			// through getSettingDataSet.
			if (isSettingMode)
			{
				// 설정 모드
				this.FindForm().DialogResult = DialogResult.OK;
			}
			else
			{
				try
				{
					ReportParam param = createReportParam(functionId, tableParam);

					ReportSortItem itemSort = comboSort.SelectedItem as ReportSortItem;
					if (itemSort != null)
					{
						param.reportSortName = itemSort.name;
					}

					UIViewReportPreview.showReport(param);
				}
				catch (Exception ex)
				{
					// A server error starting with this prefix is rethrown as a new exception
					// naming reportKey; any other exception is rethrown unchanged.
					if (Library.toString(ex.Message).StartsWith("Report Key Cannot Be Found"))
					{
						throw new Exception("Report Has Not Been Enabled In Server : " + reportKey);
					}
					else
					{
						throw;
					}
				}
			}
		}

		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			exitForm();
		}

		/// <summary>
		/// Combo entry: ToString returns the caption for display, and name is the value matched and
		/// sent.
		/// </summary>
		public class ReportSortItem
		{
			public String name;
			private String caption;

			public ReportSortItem(String a_name, String a_caption)
			{
				name = a_name;
				caption = a_caption;
			}

			public override string ToString()
			{
				return caption;
			}
		}

		private void UIViewReport_Load(object sender, System.EventArgs e)
		{
			// The first column gets the current position only when the grid is visible and has
			// columns.
			if (this.gridParam.Visible && this.gridParam.RootTable != null && this.gridParam.RootTable.Columns.Count > 0)
			{
				this.gridParam.CurrentColumn = this.gridParam.RootTable.Columns[0];
			}

			ClientLib.setFocus(this, gridParam);
		}

		/// <summary> 화면 초기화
		/// </summary>
		public override void initializeUI()
		{
			base.initializeUI();

			// Each parameter whose hide flag is "Y" has its grid column, found by col_name, made
			// invisible.
			IEnumerable params_rows = ClientInfo.reportParam(reportKey);
			if (params_rows != null)
			{
				foreach (DataRow row in params_rows)
				{
					string col_name = row["col_name"].ToString();
					bool hide = row["hide"].ToString() == "Y";
					if (hide)
					{
						this.gridParam.RootTable.Columns[col_name].Visible = false;
					}
				}
			}
		}
	}
}
