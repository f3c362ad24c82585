/*
 * Lists every current login session from the security service in a read-only grid and lets the
 * user force selected sessions out. The list is fetched when the view loads and again on each
 * refresh. Each refresh empties the bound table and merges in fresh rows. A logout sends each
 * selected row's session_id to the security service, then refreshes the grid. The session_id
 * column has no grid column style, so it stays hidden while still being available for that call.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using lib.util;
using lib.info;
using lib.service;
using lib.ui.control;
using lib.ui.valueobj;
using lib.ui.form;
using lib.resource;
using lib.exception;

namespace lib.ui.appform {
	public class UIViewForceLogout : UIFunctionFormView {
		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableSession;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Data.DataColumn dataColumn5;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private lib.ui.control.UIButton btnLogout;
		private lib.ui.control.UIGridColumnStyle gsUser;
		private lib.ui.control.UIGridColumnStyle gsIp;
		private lib.ui.control.UIGridColumnStyle gsStation;
		private lib.ui.form.UITaskAction tbRefresh;
		private lib.ui.control.UIGrid gridSess;
		private lib.ui.control.UIGridColumnStyle gsLastLoginTime;
		private System.ComponentModel.IContainer components;

		public UIViewForceLogout() {
			InitializeComponent();
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout _gridSess_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.gridSess = new lib.ui.control.UIGrid();
			this.tableSession = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.gsUser = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsIp = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsStation = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsLastLoginTime = new lib.ui.control.UIGridColumnStyle(this.components);
			this.dataSet = new System.Data.DataSet();
			this.btnLogout = new lib.ui.control.UIButton();
			this.tbRefresh = new lib.ui.form.UITaskAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridSess)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSession)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																					   this.tbRefresh});
			// 
			// gridSess
			// 
			this.gridSess.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridSess.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
			this.gridSess.DataSource = this.tableSession;
			_gridSess_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>session</Caption><Columns Collection=\"true\"" +
				"><Column0 ID=\"user_code\"><Caption>user_code</Caption><DataMember>user_code</Dat" +
				"aMember><Key>user_code</Key><Position>0</Position></Column0><Column1 ID=\"login_" +
				"machine_ip\"><Caption>login_machine_ip</Caption><DataMember>login_machine_ip</Dat" +
				"aMember><Key>login_machine_ip</Key><Position>1</Position><Width>109</Width></Col" +
				"umn1><Column2 ID=\"station_id\"><Caption>station_id</Caption><DataMember>station" +
				"_id</DataMember><Key>station_id</Key><Position>2</Position></Column2><Column3 ID" +
				"=\"last_login_time\"><Caption>last_login_time</Caption><DataMember>last_login_tim" +
				"e</DataMember><DefaultGroupFormatString>d</DefaultGroupFormatString><EditType>Ca" +
				"lendarCombo</EditType><FormatString>d</FormatString><Key>last_login_time</Key><P" +
				"osition>3</Position><Width>179</Width></Column3></Columns><GroupCondition ID=\"\" " +
				"/><Key>session</Key></RootTable></GridEXLayoutData>";
			this.gridSess.DesignTimeLayout = _gridSess_DesignTimeLayout;
			this.gridSess.gridAttribute.allowAddNew = false;
			this.gridSess.gridAttribute.allowDelete = false;
			this.gridSess.gridAttribute.allowEdit = false;
			this.gridSess.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridSess.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										 this.gsUser,
																										 this.gsIp,
																										 this.gsStation,
																										 this.gsLastLoginTime});
			this.gridSess.Location = new System.Drawing.Point(8, 8);
			this.gridSess.Name = "gridSess";
			this.gridSess.Size = new System.Drawing.Size(516, 228);
			this.gridSess.TabIndex = 1;
			// 
			// tableSession
			// 
			this.tableSession.Columns.AddRange(new System.Data.DataColumn[] {
																				this.dataColumn1,
																				this.dataColumn2,
																				this.dataColumn3,
																				this.dataColumn4,
																				this.dataColumn5});
			this.tableSession.TableName = "session";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "session_id";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "user_code";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "login_machine_ip";
			// 
			// dataColumn4
			// 
			this.dataColumn4.ColumnName = "station_id";
			// 
			// dataColumn5
			// 
			this.dataColumn5.ColumnName = "last_login_time";
			this.dataColumn5.DataType = typeof(System.DateTime);
			// 
			// gsUser
			// 
			this.gsUser.headerText = "=User";
			this.gsUser.key = "user_code";
			// 
			// gsIp
			// 
			this.gsIp.headerText = "=IPAddress";
			this.gsIp.key = "login_machine_ip";
			// 
			// gsStation
			// 
			this.gsStation.headerText = "=StationId";
			this.gsStation.key = "station_id";
			// 
			// gsLastLoginTime
			// 
			this.gsLastLoginTime.formatString = "G";
			this.gsLastLoginTime.headerText = "=Time";
			this.gsLastLoginTime.key = "last_login_time";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableSession});
			// 
			// btnLogout
			// 
			this.btnLogout.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnLogout.imageSize = new System.Drawing.Size(24, 24);
			this.btnLogout.Location = new System.Drawing.Point(8, 240);
			this.btnLogout.Name = "btnLogout";
			this.btnLogout.Size = new System.Drawing.Size(120, 28);
			this.btnLogout.TabIndex = 2;
			this.btnLogout.Text = "=Lookup.USER_ACTION.ForceOut";
			this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
			// 
			// tbRefresh
			// 
			this.tbRefresh.imageName = "search.ico";
			this.tbRefresh.toolTipText = "=Btn.Refresh";
			this.tbRefresh.ActionPerformed += new System.EventHandler(this.tbRefresh_ActionPerformed);
			// 
			// UIViewForceLogout
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnLogout,
																		  this.gridSess});
			this.Name = "UIViewForceLogout";
			this.Size = new System.Drawing.Size(532, 276);
			this.Load += new System.EventHandler(this.UIViewForceLogout_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridSess)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSession)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void tbRefresh_ActionPerformed(object sender, System.EventArgs e) {
			ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			DataTable table = service.getAllLoginSessions();
			// DataSet.Merge matches tables by name, so renaming the fetched table to "session"
			// makes its rows land in tableSession, the table bound to gridSess.
			table.TableName = tableSession.TableName;
			// Clearing first lets sessions that have ended drop out, because the merge by itself
			// would keep the old rows.
			tableSession.Clear();
			dataSet.Merge(table);
		}

		private void btnLogout_Click(object sender, System.EventArgs e) {
			IList rows = gridSess.getSelectedRows();
			// An empty selection raises an error instead of asking for confirmation.
			if(rows.Count == 0) {
				throw new AppException("Error.NotFound", "=User");
			}

			if(ClientLib.showConfirm(this, ClientInfo.msg("Msg.Ask", btnLogout.Text), MessageBoxButtons.YesNo) == DialogResult.Yes) {
				// The selected rows are read as DataRow, since the grid is bound to tableSession.
				foreach(DataRow row in rows) {
					ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
					service.forceLogout(row["session_id"].ToString());
				}
				// Refreshes through the task mechanism so the forced-out sessions disappear from
				// the list.
				this.performTask(tbRefresh);
				ClientLib.showMessage(this, ClientInfo.msg("Msg.Completed"));
			}
		}

		private void UIViewForceLogout_Load(object sender, System.EventArgs e) {
			this.performTask(tbRefresh);
		}
	}
}
