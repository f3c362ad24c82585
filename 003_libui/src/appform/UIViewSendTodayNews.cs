/*
 * Lets a user compose a news item and send it either to all users or to chosen users and user
 * groups. The subject, content and to_all flag bind to tableNews, while the chosen recipients sit
 * in tableUserNews and tableGroupNews; all three tables belong to the inherited dataSet. When the
 * dataset control clears, it seeds a new row with a fresh news_id and to_all "Y". After a save, it
 * builds an alert InboxMessage and hands it to the server broadcast service. Controls on pageTo
 * tagged "TOALL" are enabled or disabled to follow the send-to-all state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.info;
using lib.streaming;
using lib.service;
using lib.ui.app;
using lib.common;
using lib.ui.control;
using lib.ui.form;
using lib.util;
using lib.client;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewSendTodayNews.
	/// </summary>
	public class UIViewSendTodayNews : UIControlFormView {
		private lib.ui.control.UITextBox uiTextBox1;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UITabControl uiTabControl1;
		private System.Windows.Forms.TabPage pageContent;
		private System.Windows.Forms.TabPage pageTo;
		private lib.ui.control.UITextBox uiTextBox2;
		private lib.ui.control.UICheckBox checkAllUsers;
		private System.Data.DataTable tableUserNews;
		private System.Data.DataTable tableGroupNews;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private lib.ui.control.UIButton btnDeleteGroup;
		private lib.ui.control.UIButton btnAddGroup;
		private lib.ui.control.UIButton btnDeleteUser;
		private lib.ui.control.UIButton btnAddUser;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private lib.ui.control.UIGrid gridUser;
		private lib.ui.control.UIGrid gridUserGrp;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle3;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle4;
		private System.Data.DataTable tableNews;
		
		public UIViewSendTodayNews() {
			InitializeComponent();
			init();
		}

		private void init() {
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridUserGrp_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			Janus.Windows.GridEX.GridEXLayout gridUser_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
			this.uiTextBox1 = new lib.ui.control.UITextBox();
			this.tableNews = new System.Data.DataTable();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.pageContent = new System.Windows.Forms.TabPage();
			this.uiTextBox2 = new lib.ui.control.UITextBox();
			this.pageTo = new System.Windows.Forms.TabPage();
			this.gridUserGrp = new lib.ui.control.UIGrid();
			this.tableGroupNews = new System.Data.DataTable();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.uiGridColumnStyle3 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.uiGridColumnStyle4 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gridUser = new lib.ui.control.UIGrid();
			this.tableUserNews = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.btnDeleteGroup = new lib.ui.control.UIButton();
			this.btnAddGroup = new lib.ui.control.UIButton();
			this.btnDeleteUser = new lib.ui.control.UIButton();
			this.btnAddUser = new lib.ui.control.UIButton();
			this.checkAllUsers = new lib.ui.control.UICheckBox();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableNews)).BeginInit();
			this.uiTabControl1.SuspendLayout();
			this.pageContent.SuspendLayout();
			this.pageTo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridUserGrp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableGroupNews)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridUser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserNews)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableNews,
																		 this.tableUserNews,
																		 this.tableGroupNews});
			// 
			// datasetControl
			// 
			this.datasetControl.controlKey = "TODAY_NEWS";
			this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetClearAfter);
			this.datasetControl.DataSetSaveAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			// 
			// tbOpen
			// 
			this.tbOpen.visible = false;
			// 
			// tbDelete
			// 
			this.tbDelete.visible = false;
			// 
			// uiTextBox1
			// 
			this.uiTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTextBox1.bindingDataMember = "subject";
			this.uiTextBox1.bindingDataSource = this.tableNews;
			this.uiTextBox1.Location = new System.Drawing.Point(64, 16);
			this.uiTextBox1.Name = "uiTextBox1";
			this.uiTextBox1.Size = new System.Drawing.Size(600, 20);
			this.uiTextBox1.TabIndex = 0;
			this.uiTextBox1.Text = "";
			// 
			// tableNews
			// 
			this.tableNews.TableName = "today_news";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(16, 16);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(48, 23);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=Subject";
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.pageContent,
																						this.pageTo});
			this.uiTabControl1.Location = new System.Drawing.Point(16, 40);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(648, 296);
			this.uiTabControl1.TabIndex = 4;
			// 
			// pageContent
			// 
			this.pageContent.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.uiTextBox2});
			this.pageContent.Location = new System.Drawing.Point(4, 22);
			this.pageContent.Name = "pageContent";
			this.pageContent.Size = new System.Drawing.Size(640, 270);
			this.pageContent.TabIndex = 0;
			this.pageContent.Text = "=Content";
			// 
			// uiTextBox2
			// 
			this.uiTextBox2.AcceptsReturn = true;
			this.uiTextBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTextBox2.bindingDataMember = "content";
			this.uiTextBox2.bindingDataSource = this.tableNews;
			this.uiTextBox2.Location = new System.Drawing.Point(8, 8);
			this.uiTextBox2.Multiline = true;
			this.uiTextBox2.Name = "uiTextBox2";
			this.uiTextBox2.Size = new System.Drawing.Size(624, 256);
			this.uiTextBox2.TabIndex = 4;
			this.uiTextBox2.Text = "";
			// 
			// pageTo
			// 
			this.pageTo.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.gridUserGrp,
																				 this.gridUser,
																				 this.btnDeleteGroup,
																				 this.btnAddGroup,
																				 this.btnDeleteUser,
																				 this.btnAddUser,
																				 this.checkAllUsers});
			this.pageTo.Location = new System.Drawing.Point(4, 22);
			this.pageTo.Name = "pageTo";
			this.pageTo.Size = new System.Drawing.Size(640, 270);
			this.pageTo.TabIndex = 1;
			this.pageTo.Text = "=SendTo";
			// 
			// gridUserGrp
			// 
			this.gridUserGrp.DataSource = this.tableGroupNews;
			gridUserGrp_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>usergroup_today_news</Caption><Columns Colle" +
				"ction=\"true\"><Column0 ID=\"usergroup_code\"><Caption>usergroup_code</Caption><DataM" +
				"ember>usergroup_code</DataMember><Key>usergroup_code</Key><Position>0</Position>" +
				"</Column0><Column1 ID=\"name\"><Caption>name</Caption><DataMember>name</DataMember>" +
				"<Key>name</Key><Position>1</Position></Column1></Columns><GroupCondition ID=\"\" /" +
				"><Key>usergroup_today_news</Key></RootTable></GridEXLayoutData>";
			this.gridUserGrp.DesignTimeLayout = gridUserGrp_DesignTimeLayout;
			this.gridUserGrp.gridAttribute.allowAddNew = false;
			this.gridUserGrp.gridAttribute.allowEdit = false;
			this.gridUserGrp.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridUserGrp.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																											this.uiGridColumnStyle3,
																											this.uiGridColumnStyle4});
			this.gridUserGrp.Location = new System.Drawing.Point(320, 32);
			this.gridUserGrp.Name = "gridUserGrp";
			this.gridUserGrp.Size = new System.Drawing.Size(304, 192);
			this.gridUserGrp.TabIndex = 8;
			// 
			// tableGroupNews
			// 
			this.tableGroupNews.Columns.AddRange(new System.Data.DataColumn[] {
																				  this.dataColumn3,
																				  this.dataColumn4});
			this.tableGroupNews.TableName = "usergroup_today_news";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "usergroup_code";
			// 
			// dataColumn4
			// 
			this.dataColumn4.ColumnName = "name";
			// 
			// uiGridColumnStyle3
			// 
			this.uiGridColumnStyle3.headerText = "=UserGrpCode";
			this.uiGridColumnStyle3.key = "usergroup_code";
			// 
			// uiGridColumnStyle4
			// 
			this.uiGridColumnStyle4.headerText = "=Name";
			this.uiGridColumnStyle4.key = "name";
			// 
			// gridUser
			// 
			this.gridUser.DataSource = this.tableUserNews;
			gridUser_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>user_today_news</Caption><Columns Collectio" +
				"n=\"true\"><Column0 ID=\"user_code\"><Caption>user_code</Caption><DataMember>user_" +
				"code</DataMember><Key>user_code</Key><Position>0</Position></Column0><Column1 ID" +
				"=\"name\"><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Posit" +
				"ion>1</Position></Column1></Columns><GroupCondition ID=\"\" /><Key>user_today_news" +
				"</Key></RootTable></GridEXLayoutData>";
			this.gridUser.DesignTimeLayout = gridUser_DesignTimeLayout;
			this.gridUser.gridAttribute.allowAddNew = false;
			this.gridUser.gridAttribute.allowEdit = false;
			this.gridUser.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridUser.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										this.uiGridColumnStyle1,
																										this.uiGridColumnStyle2});
			this.gridUser.Location = new System.Drawing.Point(8, 32);
			this.gridUser.Name = "gridUser";
			this.gridUser.Size = new System.Drawing.Size(304, 192);
			this.gridUser.TabIndex = 7;
			// 
			// tableUserNews
			// 
			this.tableUserNews.Columns.AddRange(new System.Data.DataColumn[] {
																				 this.dataColumn1,
																				 this.dataColumn2});
			this.tableUserNews.TableName = "user_today_news";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "user_code";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "name";
			// 
			// uiGridColumnStyle1
			// 
			this.uiGridColumnStyle1.headerText = "=UserCode";
			this.uiGridColumnStyle1.key = "user_code";
			// 
			// uiGridColumnStyle2
			// 
			this.uiGridColumnStyle2.headerText = "=Name";
			this.uiGridColumnStyle2.key = "name";
			// 
			// btnDeleteGroup
			// 
			this.btnDeleteGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteGroup.imageName = "usergroup.ico+cancel.ico";
			this.btnDeleteGroup.Location = new System.Drawing.Point(472, 232);
			this.btnDeleteGroup.Name = "btnDeleteGroup";
			this.btnDeleteGroup.Size = new System.Drawing.Size(144, 32);
			this.btnDeleteGroup.TabIndex = 6;
			this.btnDeleteGroup.Tag = "TOALL";
			this.btnDeleteGroup.Text = "=Btn.DelUserGrp";
			this.btnDeleteGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDeleteGroup.Click += new System.EventHandler(this.btnDeleteGroup_Click);
			// 
			// btnAddGroup
			// 
			this.btnAddGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddGroup.imageName = "usergroup.ico";
			this.btnAddGroup.Location = new System.Drawing.Point(320, 232);
			this.btnAddGroup.Name = "btnAddGroup";
			this.btnAddGroup.Size = new System.Drawing.Size(144, 32);
			this.btnAddGroup.TabIndex = 5;
			this.btnAddGroup.Tag = "TOALL";
			this.btnAddGroup.Text = "=Btn.AddUserGrp";
			this.btnAddGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
			// 
			// btnDeleteUser
			// 
			this.btnDeleteUser.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteUser.imageName = "user.ico+cancel.ico";
			this.btnDeleteUser.Location = new System.Drawing.Point(104, 232);
			this.btnDeleteUser.Name = "btnDeleteUser";
			this.btnDeleteUser.Size = new System.Drawing.Size(104, 32);
			this.btnDeleteUser.TabIndex = 4;
			this.btnDeleteUser.Tag = "TOALL";
			this.btnDeleteUser.Text = "=Btn.DelUser";
			this.btnDeleteUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDeleteUser.Click += new System.EventHandler(this.btnDeleteUser_Click);
			// 
			// btnAddUser
			// 
			this.btnAddUser.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddUser.imageName = "user.ico";
			this.btnAddUser.Location = new System.Drawing.Point(8, 232);
			this.btnAddUser.Name = "btnAddUser";
			this.btnAddUser.Size = new System.Drawing.Size(88, 32);
			this.btnAddUser.TabIndex = 3;
			this.btnAddUser.Tag = "TOALL";
			this.btnAddUser.Text = "=Btn.AddUser";
			this.btnAddUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
			// 
			// checkAllUsers
			// 
			this.checkAllUsers.bindingDataMember = "to_all";
			this.checkAllUsers.bindingDataSource = this.tableNews;
			this.checkAllUsers.Checked = true;
			this.checkAllUsers.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkAllUsers.dataType = lib.info.DataType.STRING;
			this.checkAllUsers.Location = new System.Drawing.Point(16, 8);
			this.checkAllUsers.Name = "checkAllUsers";
			this.checkAllUsers.Size = new System.Drawing.Size(296, 24);
			this.checkAllUsers.TabIndex = 0;
			this.checkAllUsers.Text = "=SendToAll";
			this.checkAllUsers.Value = "Y";
			this.checkAllUsers.CheckedChanged += new System.EventHandler(this.checkAllUsers_CheckedChanged);
			// 
			// UIViewSendTodayNews
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.uiTabControl1,
																		  this.uiLabel1,
																		  this.uiTextBox1});
			this.Name = "UIViewSendTodayNews";
			this.Size = new System.Drawing.Size(680, 344);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableNews)).EndInit();
			this.uiTabControl1.ResumeLayout(false);
			this.pageContent.ResumeLayout(false);
			this.pageTo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridUserGrp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableGroupNews)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridUser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserNews)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Turning send-to-all on clears both recipient lists and disables the "TOALL" controls;
		/// turning it off only re-enables them.
		/// </summary>
		private void checkAllUsers_CheckedChanged(object sender, System.EventArgs e) {
			if (this.checkAllUsers.Checked) {
				// Select() returns a separate array, so calling Delete on each row does not
				// disturb the loop. Delete marks rows for deletion rather than removing them,
				// which lets the removal be saved.
				foreach (DataRow v in this.tableGroupNews.Select())
					v.Delete();
				foreach (DataRow v in this.tableUserNews.Select())
					v.Delete();

				Library.setControlsEnabled(this.pageTo, "TOALL", false);
			} else {
				Library.setControlsEnabled(this.pageTo, "TOALL", true);
			}
		}

		private void btnAddUser_Click(object sender, System.EventArgs e) {
			// The table and the "user_code,name" column list given here match the two columns
			// defined for tableUserNews.
			UIViewLookup.selectDataRow(this, "USER",null, this.tableUserNews, "user_code", "user_code,name");
		}

		private void btnDeleteUser_Click(object sender, System.EventArgs e) {
			this.gridUser.deleteSelectedRows();
		}

		private void btnAddGroup_Click(object sender, System.EventArgs e) {
			UIViewLookup.selectDataRow(this, "USER_GROUP",null, this.tableGroupNews, "usergroup_code", "usergroup_code,name");
		}

		private void btnDeleteGroup_Click(object sender, System.EventArgs e) {
			this.gridUserGrp.deleteSelectedRows();
		}

		private void debugOut(Object a_msg, params Object[] a_param) {
			lib.util.Library.debugOut(this, a_msg, a_param);
		}
		
		/// <summary>
		/// A fresh row gets a new news_id and to_all "Y", matching the check box's checked default.
		/// The recipient controls are then disabled to fit that default.
		/// </summary>
		private void uiControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			DataRow v = this.currentEditingRow(this.tableNews);
			v["news_id"] = Library.newGuid();
			v["to_all"] = "Y";
			Library.setControlsEnabled(this.pageTo, "TOALL", false);
		}

		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			// the data is saved , notify 
			InboxMessage msg = new InboxMessage();
			// Only the first row of tableNews is read, so the saved news must be that row, or
			// Rows[0] throws.
			DataRow v = this.tableNews.Rows[0];
			msg.sentToAll = v["to_all"].ToString() == "Y";
			lib.data.ParameterRow p = new lib.data.ParameterRow();
			p.addParameter("news_id", v["news_id"].ToString());
			
			// For a targeted send, the recipient codes come from the named server query keyed by
			// news_id, not from the grid tables in memory.
			if (!msg.sentToAll) {
				// sent to particular users
				DataTable users = ClientInfo.CurrentDBEngine.retrieveTable("UIViewSendTodayNews.RetrieveSentUser",p);
				foreach (DataRow row in users.Rows)
					msg.sendUsers.Add(row["user_code"].ToString());
			}

			msg.messageType = "Alert";
			// The text is the subject, a blank line, the content, a blank line, then the logon
			// user and the server time in 24-hour yyyy-MM-dd HH:mm:ss form.
			msg.alertMessage = v["subject"].ToString()+ Environment.NewLine+Environment.NewLine+v["content"].ToString()+Environment.NewLine+Environment.NewLine+ClientInfo.CurrentLogonUser+" "+ClientLib.getServerSysDateTime().ToString("yyyy-MM-dd HH:mm:ss");
			IBroadcastCentre broadcastCom = (IBroadcastCentre)ObjectRepository.getServerService(ServiceNames.BROADCAST);
			broadcastCom.sendMsg(msg);
		}
	}
}
