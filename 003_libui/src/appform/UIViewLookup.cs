/*
 * Shows a lookup dialog with two grids: a criteria grid (gridParam) bound to the single-row
 * tableParam, and a result grid (gridLookup). The static showLookup, showLookupMultiSelect and
 * selectDataRow entry points build the view and set up criteria columns from
 * ClientInfo.lookupParam. They then fill the result grid with either a schema-only table or data,
 * set single or multiple row selection, and read the selection once the modal dialog returns OK.
 * Each search joins the caller's parameters with the edited criteria row into one ParameterRow and
 * passes it to ClientInfo.lookupTable. The OK button, Enter on the result grid and double click
 * all close through exit, which keeps the dialog open until a row is selected.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using lib.shared;
using lib.ui.control;
using lib.ui.form;
using lib.data;
using lib.exception;
using lib.info;
using lib.ui.util;
using lib.util;

namespace lib.ui.appform {
	/// <summary>
	/// UIViewLookup 的摘要說明。
	/// </summary>
	public class UIViewLookup : UIView {
		private UIButton btnOk;
		private UIButton btnCancel;
		public UIGrid gridLookup;
		private UIButton btnSearch;
		private UIGrid gridParam;
		private DataSet dataSet;
		private DataTable tableParam;

		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private UILabel lblMsg;

		/// <summary>
		/// Set by initLookupTable and read by doSearch, so initLookupTable must run before any
		/// search (auto search, the search button or F1) can use the same lookup key and fixed
		/// parameters.
		/// </summary>
		private string lookupKey = null;
		private ParameterRow lookupParameter = null;
		private SqlParameterRow lookupSqlParameter = null;
		public UIViewLookup() {
			//
			// Windows Form 設計工具支援的必要項
			//
			InitializeComponent();
			init();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
		/// 修改這個方法的內容。
		/// </summary>
		private void InitializeComponent() {
			this.gridLookup = new lib.ui.control.UIGrid();
			this.btnOk = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.gridParam = new lib.ui.control.UIGrid();
			this.tableParam = new System.Data.DataTable();
			this.btnSearch = new lib.ui.control.UIButton();
			this.dataSet = new System.Data.DataSet();
			this.lblMsg = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.gridLookup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// gridLookup
			// 
			this.gridLookup.AcceptsEscape = false;
			this.gridLookup.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridLookup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.gridLookup.gridAttribute.allowAddNew = false;
			this.gridLookup.gridAttribute.allowDelete = false;
			this.gridLookup.gridAttribute.allowEdit = false;
			this.gridLookup.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridLookup.gridAttribute.enterKeyBehavior = lib.ui.control.UIGridEnterKeyBehavior.None;
			this.gridLookup.Location = new System.Drawing.Point(8, 168);
			this.gridLookup.Name = "gridLookup";
			this.gridLookup.Size = new System.Drawing.Size(734, 232);
			this.gridLookup.TabIndex = 0;
			this.gridLookup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridLookup_KeyDown);
			this.gridLookup.DoubleClick += new System.EventHandler(this.gridLookup_DoubleClick);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOk.imageSize = new System.Drawing.Size(24, 24);
			this.btnOk.Location = new System.Drawing.Point(582, 408);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "=Btn.OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(662, 408);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gridParam
			// 
			this.gridParam.AcceptsEscape = false;
			this.gridParam.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridParam.DataSource = this.tableParam;
			this.gridParam.gridAttribute.allowAddNew = false;
			this.gridParam.gridAttribute.allowDelete = false;
			this.gridParam.gridAttribute.showRecordNavigator = false;
			this.gridParam.Location = new System.Drawing.Point(8, 8);
			this.gridParam.Name = "gridParam";
			this.gridParam.Size = new System.Drawing.Size(734, 120);
			this.gridParam.TabIndex = 3;
			// 
			// tableParam
			// 
			this.tableParam.TableName = "param";
			// 
			// btnSearch
			// 
			this.btnSearch.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnSearch.imageSize = new System.Drawing.Size(24, 24);
			this.btnSearch.Location = new System.Drawing.Point(614, 136);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(128, 23);
			this.btnSearch.TabIndex = 4;
			this.btnSearch.Text = "=UIViewLookup.Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableParam});
			// 
			// lblMsg
			// 
			this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblMsg.Location = new System.Drawing.Point(8, 408);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(574, 23);
			this.lblMsg.TabIndex = 5;
			this.lblMsg.Text = "";
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// UIViewLookup
			// 
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.gridParam);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.gridLookup);
			this.Name = "UIViewLookup";
			this.Size = new System.Drawing.Size(750, 440);
			this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.UIViewLookup_FormKeyDown);
			this.Load += new System.EventHandler(this.UIViewLookup_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridLookup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//
		// private
		//
		private void init() {
			// Gives tableParam exactly one blank row, so searchTable can always read Rows[0] and
			// the binding context has a current row; AcceptChanges leaves that row in the
			// Unchanged state.
			tableParam.Rows.Add(tableParam.NewRow());
			tableParam.AcceptChanges();
		}
		/// <summary>
		/// initLookupParam
		/// </summary>
		/// <param name="a_key"></param>
		/// <param name="a_param"></param>
		/// <returns>true if selection criteria can set. false otherwise</returns>
		private bool initLookupParam(string a_key, ParameterRow a_param) {
			// With criteria columns, the criteria schema is merged into tableParam and any default
			// values from a_param are copied into the criteria row; without them, the criteria
			// area is hidden and false tells the caller to load data at once.
			IList criteria_cols = ClientInfo.lookupParam(a_key);
			if (criteria_cols != null && criteria_cols.Count > 0) {
				gridParam.gridAttribute.initSelectionCriteria(criteria_cols);
				DataTable table_param = gridParam.gridAttribute.getDataTable();
				table_param.TableName = tableParam.TableName;
				// The copy carries the same table name "param", so DataSet.Merge matches it to
				// tableParam and adds the criteria columns to it (the default merge adds missing
				// schema).
				dataSet.Merge(table_param);
				gridParam.initSelectionCriteria(ClientInfo.msg("UIViewLookup.Criteria"));
				// This is the blank row added by init, reached through the binding so the edits
				// show up in gridParam.
				DataRowView param_row_view = BindingContext[tableParam].Current as DataRowView;
				// default value
				if (a_param != null && a_param.getParameterCount() > 0) {
					// Each non-empty default is moved out of the caller's ParameterRow into the
					// criteria row. The user can then edit it, and searchTable takes it only from
					// the row, not twice.
					foreach (DataColumn col in param_row_view.Row.Table.Columns) {
						object col_value = a_param[col.ColumnName];
						if (!Library.isEmpty(col_value)) {
							a_param.removeParameter(col.ColumnName);
							param_row_view[col.ColumnName] = col_value;
						}
					}
					param_row_view.EndEdit();
				}
				return true;
			}
			else {// hide parameter
				hideSelectionCriteria();
				return false;
			}
		}
		private void hideSelectionCriteria() {
			gridParam.Visible = false;
			// move grid
			int grid_offset = gridLookup.Location.Y - 8;
			gridLookup.Location = new Point(gridLookup.Location.X, gridLookup.Location.Y - grid_offset);
			gridLookup.Size = new Size(gridLookup.Size.Width, gridLookup.Size.Height + grid_offset);

			// hide btnSearch
			btnSearch.Visible = false;
		}
		private void initTitle(string a_lookup_key, bool a_single) {
			// Takes the "title" entry of the lookup definition, translates it, then wraps it in
			// the SelectSingle or SelectMulti message.
			string title = ClientInfo.msg(ClientInfo.lookup(a_lookup_key)["title"].ToString());
			string msg = a_single ? "SelectSingle" : "SelectMulti";
			title = ClientInfo.msg(msg, title);
			this.Text = title;
		}
		private void initLookupTable(string a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table) {
			lookupKey = a_key;
			lookupParameter = a_param;
			lookupSqlParameter = a_sql_param;
			// The layout comes from the lookup key and the table's columns. The next line indexes
			// the first column, so the layout needs at least one column.
			JanusLib.setLookupLayout(gridLookup, a_key, a_table);
			// set default SearchColumn
			gridLookup.SearchColumn = gridLookup.RootTable.Columns[0];
		}
		private static void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut("UIViewLookup", a_msg, a_param);
		}
		//
		// event
		//
		private void btnOk_Click(object sender, System.EventArgs e) {
			exit();
		}
		private void exit(){
			// Single selection needs one selected row; multiple selection needs a non-empty list
			// (getSelectedRows turns empty into null). Otherwise an error message is shown and the
			// dialog stays open. Setting DialogResult on the host form closes the modal dialog.
			if ((gridLookup.gridAttribute.rowSelectionMode == UIGridRowSelectionMode.SingleSelection && getSelectedRow() == null)
				|| (gridLookup.gridAttribute.rowSelectionMode != UIGridRowSelectionMode.SingleSelection && getSelectedRows() == null)){
				ClientLib.showMessage(this, ClientInfo.msg("Error.NoRowSelected"));
				return;
			}
			FindForm().DialogResult = DialogResult.OK;
		}
		public DataRow getSelectedRow() {
			return gridLookup.getSelectedRow();
		}
		public IList getSelectedRows() {
			// An empty list becomes null, so exit and the callers test a single condition for
			// "nothing selected".
			IList selected_rows = gridLookup.getSelectedRows();
			if (selected_rows.Count == 0)
				return null;
			return selected_rows;
		}
		private void btnCancel_Click(object sender, System.EventArgs e) {
			FindForm().DialogResult = DialogResult.Cancel;
		}
		private void UIViewLookup_Load(object sender, System.EventArgs e) {
			// The form-level accept and cancel buttons are set only when the view is already
			// hosted in a form.
			if (FindForm() != null) {
				FindForm().AcceptButton = btnOk;
				FindForm().CancelButton = btnCancel;
			}
			// With results already loaded (for example by auto search), focus goes to the result
			// grid; otherwise it goes to the first criteria column so the user can type at once.
			if (gridLookup.RowCount > 0){
				debugOut("view load grid row > 0");
				ClientLib.setFocus(this, gridLookup);
			}
			else {
				debugOut("view load grid row = 0");
				if (gridParam.Visible && gridParam.RootTable != null) {
					gridParam.CurrentColumn = gridParam.RootTable.Columns[0];
				}
				ClientLib.setFocus(this, gridParam);
			}
		}
		private void focusGrid(object a_control) {
			// Any object that is not a Control is ignored.
			Control ctl = a_control as Control; 
			if (ctl != null)
				ctl.Focus(); 
		}

		//
		// static
		//
		public static DataRow showLookup(object a_control, string a_lookup_key) {
			// Each overload passes null for the next missing argument, ending with auto search
			// turned off.
			return showLookup(a_control, a_lookup_key, null);
		}
		public static DataRow showLookup(object a_control, string a_lookup_key, ParameterRow a_param) {
			return showLookup(a_control, a_lookup_key, a_param, null);
		}
		public static DataRow showLookup(object a_control, string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param) {
			return showLookup(a_control, a_lookup_key, a_param, a_sql_param, null);
		}
		public static DataRow showLookup(object a_control, string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table) {
			return showLookup(a_control, a_lookup_key, a_param, a_sql_param, a_table, false/*auto search*/);
		}
		/// <summary>
		/// showLookup
		/// </summary>
		/// <param name="a_control"></param>
		/// <param name="a_key"></param>
		/// <param name="a_param"></param>
		/// <param name="a_sql_param"></param>
		/// <param name="a_table"></param>
		/// <param name="a_auto_search">true if auto search after create search criteria</param>
		/// <returns></returns>
		public static DataRow showLookup(object a_control, string a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table, bool a_auto_search) {
			UIViewLookup view_lookup = createViewLookup(a_key, a_param, a_sql_param, a_table);
			// Searching before the dialog opens means the results are loaded when Load runs, so
			// focus goes to the result grid if rows were found.
			if (a_auto_search) 
				view_lookup.doSearch();
			using (UIForm form = UIForm.createDialog(view_lookup)) {
				if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK) {
					// Read after the dialog closes, before it is disposed; with OK, exit has
					// already ensured a row is selected.
					return view_lookup.getSelectedRow();
				}
				else
					return null;
			}
		}
		public static UIViewLookup createViewLookup(string a_key, ParameterRow a_param, SqlParameterRow a_sql_param) {
			return createViewLookup(a_key, a_param, a_sql_param, null);
		}
		public static UIViewLookup createViewLookup(string a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table) {
			UIViewLookup view_lookup = new UIViewLookup();
			DataTable table = a_table;
			// init grid Parameter
			bool parameter_exist = view_lookup.initLookupParam(a_key, a_param);
			if (table == null)
				table = view_lookup.searchTableSchema(a_key, a_sql_param);
			// init lookup data
			view_lookup.initTitle(a_key, true);
			view_lookup.initLookupTable(a_key, a_param, a_sql_param, table);
			// search data
			if (!parameter_exist) {
				view_lookup.gridLookup.DataSource = view_lookup.searchTable(a_key, a_param, a_sql_param);
			}
			//
			view_lookup.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.SingleSelection;
			view_lookup.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
			return view_lookup;
		}
		public static void selectDataRow(object a_control, string a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_dest_table, string a_key_col, string a_data_cols) {
			// Example: "code, name" splits into "code" and " name", which are trimmed when copied.
			// Source rows whose a_key_col value is already in a_dest_table are removed, so they
			// cannot be picked twice.
			string[] cols = a_data_cols.Split(',');
			// create browse dialog
			UIViewLookup view_lookup = new UIViewLookup();
			DataTable source_table = ClientInfo.lookupTable(a_key, a_param, a_sql_param);
			Library.removeDataRow(source_table, a_dest_table, a_key_col);
			// exist rows in dest_table must be remove before accept
			source_table.AcceptChanges();
			// intialize browse search
			view_lookup.hideSelectionCriteria();
			view_lookup.initTitle(a_key, false/*single*/);
			view_lookup.initLookupTable(a_key, a_param, a_sql_param, source_table);
			view_lookup.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
			view_lookup.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
			// get browse result
			using (UIForm form = UIForm.createDialog(view_lookup)) {
				if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK) {
					foreach (DataRow select_row in view_lookup.getSelectedRows()) {
						// Only the listed columns are copied into each new destination row; the
						// other columns keep their defaults, and each row is added with the Added
						// state.
						DataRow new_dest_row = a_dest_table.NewRow();
						foreach (string col in cols) {
							string col_name = col.Trim();
							new_dest_row[col_name] = select_row[col_name];
						}
						a_dest_table.Rows.Add(new_dest_row);
					}
				}
			}
		}
		public static void selectDataRow(object a_control, string a_key, ParameterRow a_param, DataTable a_dest_table, string a_key_col, string a_data_cols) {
			selectDataRow(a_control, a_key, a_param, null/*a_sql_param*/, a_dest_table, a_key_col, a_data_cols);
		}
		public static System.Collections.IList showLookupMultiSelect(object a_control, string a_key) {
			return showLookupMultiSelect(a_control, a_key, null);
		}
		public static System.Collections.IList showLookupMultiSelect(object a_control, string a_key, ParameterRow a_param) {
			return showLookupMultiSelect(a_control, a_key, a_param, null);
		}
		public static System.Collections.IList showLookupMultiSelect(object a_control, string a_key, ParameterRow a_param, SqlParameterRow a_sql_param) {
			return showLookupMultiSelect(a_control, a_key, a_param, a_sql_param, null);
		}
		public static System.Collections.IList showLookupMultiSelect(object a_control, string a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table) {
			UIViewLookup view_lookup = new UIViewLookup();
			// init grid Parameter
			bool parameter_exist = view_lookup.initLookupParam(a_key, a_param);
			DataTable table = a_table;
			if (table == null)
				table = view_lookup.searchTableSchema(a_key, a_sql_param);
			// init lookup data
			view_lookup.initTitle(a_key, false/*single*/);
			view_lookup.initLookupTable(a_key, a_param, a_sql_param, table);
			// search data
			if (!parameter_exist) {
				view_lookup.gridLookup.DataSource = view_lookup.searchTable(a_key, a_param, a_sql_param);
			}
			//
			view_lookup.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
			view_lookup.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
			using (UIForm form = UIForm.createDialog(view_lookup)) {
				if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK) {
					return view_lookup.getSelectedRows();
				}
				else
					return null;
			}
		}
		public void doSearch() {
			DataTable table = searchTable(lookupKey, lookupParameter, lookupSqlParameter);
			// Updates the count message and replaces the grid's data source on every search.
			lblMsg.Text = ClientInfo.msg("Msg.RecFound", table.Rows.Count.ToString());
			gridLookup.DataSource = table;
		}
		private void btnSearch_Click(object sender, System.EventArgs e) {
			doSearch();
			DataTable table = (DataTable)gridLookup.DataSource;
			if (table.Rows.Count > 0) {
				ClientLib.setFocus(this, gridLookup);
			}
			// The grid and the count message are already updated to the empty result when the
			// exception is thrown.
			if (table.Rows.Count == 0) {
				throw new AppException("Error.NoRecordFound");
			}
		}
		private DataTable searchTable(string a_key, ParameterRow a_param, SqlParameterRow a_sql_param) {
			// Commits any cell still being edited in gridParam, so that Rows[0] holds what the
			// user typed before it is converted.
			BindingContext[tableParam].EndCurrentEdit();
			ParameterRow param = new ParameterRow();
			param.addParameter(a_param);
			// Defaults moved out of a_param by initLookupParam now come only from this row,
			// together with the user's edits.
			param.addParameter(ParameterRow.createParameterRow(tableParam.Rows[0]));
			return ClientInfo.lookupTable(a_key, param, a_sql_param);
		}
		private DataTable searchTableSchema(string a_key) {
			return searchTableSchema(a_key, null/*a_sql_param*/);
		}

		private void UIViewLookup_FormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// F1 runs a search and Escape cancels; both go through the buttons so the click
			// handlers are reused.
			if (e.KeyCode == Keys.F1) {
				btnSearch.PerformClick();
				return;
			}
			if (e.KeyCode == Keys.Escape) {
				btnCancel.PerformClick();
				return;
			}
		}

		public override bool isFocusNextKey(System.Windows.Forms.Keys keyData) {
			// Enter is not treated as a move-focus key, so it reaches gridLookup_KeyDown and
			// confirms the selection instead of moving focus.
			if (keyData == Keys.Enter)
				return false;
			return base.isFocusNextKey (keyData);
		}

		private void gridLookup_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Enter) {
				exit();
			}
		}

		private void gridLookup_DoubleClick(object sender, System.EventArgs e) {
			// Only a double click on a data row in single selection confirms; in multiple
			// selection, or on a header or empty area, nothing happens.
			if (gridLookup.gridAttribute.rowSelectionMode == UIGridRowSelectionMode.SingleSelection && gridLookup.getRowFromHitTest() != null) {
				exit();
			}
		}

		private DataTable searchTableSchema(string a_key, SqlParameterRow a_sql_param) {
			// Called when no table is supplied, so the result grid gets its column layout without
			// loading data.
			return ClientInfo.lookupTableSchema(a_key, a_sql_param);
		}
	}
}
