/*
 * A form for maintaining users. It binds the users table and three child tables (group membership,
 * function access and remarks) through the inherited dataset control, whose key is "USER". When a
 * user is opened, the function tree's checkboxes are set from the user_access rows, and the
 * password flags and login status are fetched from the security service. Before a save, the
 * checked nodes are written back into user_access rows and any typed password is compared and
 * validated. After the save, the password and its flags go to the security service. The two
 * password boxes have no binding source, so a password lives only in those boxes between the
 * save-before and save-after events.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using lib.data;
using lib.exception;
using lib.info;
using lib.security;
using lib.service;
using lib.ui.control;
using lib.ui.util;
using lib.util;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewUser.
	/// </summary>
	public class UIViewUser : UIControlFormView
	{
		private System.Data.DataTable tableUserGroupMember;
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UILabel uiLabel3;
		private lib.ui.control.UITextBox uiTextBox2;
		private lib.ui.control.UILabel uiLabel4;
		private lib.ui.control.UIButton uiButton1;
		private lib.ui.control.UIButton uiButton2;
		private lib.ui.control.UITextBox txtCode;
		/// <summary>
		/// The header table; the handlers read its row 0, or its current editing row, as the one
		/// user being edited.
		/// </summary>
		protected System.Data.DataTable tableUsers;
		private System.ComponentModel.IContainer components;
		private lib.ui.control.UIGrid uiGrid1;
		/// <summary>
		/// Holds one row per granted function, keyed by func_code, and is kept in step with the
		/// checkboxes in funcTree.
		/// </summary>
		private System.Data.DataTable tableUserAccess;
		private lib.ui.control.UITreeView funcTree;
		private lib.ui.control.UITextBox txtNewPwd;
		private lib.ui.collection.ControlComponent controlComponent1;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		private lib.ui.control.UICheckBox cbAllFunc;
		private lib.ui.control.UILabel uiLabel5;
		private lib.ui.control.UICombo uiCombo1;
		private lib.ui.control.UICheckBox cbChangePwd;
		private lib.ui.control.UICheckBox cbPwdNeverExpire;
		private System.Windows.Forms.TabPage pageAccessRight;
		private System.Windows.Forms.TabPage pageUserGrp;
		protected System.Windows.Forms.TabPage pageRemark;
		private System.Data.DataTable tableRemark;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private lib.ui.control.UIButton btnDeleteRemark;
		private lib.ui.control.UIButton btnAddRemark;
		private lib.ui.control.UIGridColumnStyle gsRemarkName;
		private lib.ui.control.UIGridColumnStyle gsRemarkValue;
		private lib.ui.control.UIGrid gridRemark;
		protected lib.ui.control.UITabControl tabInfo;
		protected lib.ui.control.UIPanel panelUserSummary;
		private System.Windows.Forms.Label lblLoginStatus;
		private lib.ui.control.UILookupTextBox txtDesktop;
		private lib.ui.control.UILabel uiLabel6;
		private lib.ui.form.UITaskAction uiTaskAction1;
		private lib.ui.form.UITaskAction taskResetPwd;
		private lib.ui.control.UILabel uiLabel7;
		private lib.ui.control.UIWinCombo comboLicenseType;
		private lib.ui.control.UITextBox txtRetypePwd;

        public UIViewUser()
        {
            InitializeComponent();
            init();
        }

        private void init()
        {
        }

        /// <summary>
        /// The function tree is filled once here, not each time a user is opened. The server is not
        /// called in design mode.
        /// </summary>
        public override void initializeUI()
        {
            // preload all functions
            base.initializeUI();
            if (!ClientLib.isDesignMode(this))
            {
                ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
                DataTable allFunc = svr.getAllFunction(ClientInfo.CurrentLanguage);

                UITreeNode root = new UITreeNode();
                // Nodes are built under a temporary root, and only its top-level children are then
                // added to funcTree.
                UILib.constructFunctionHierachy(allFunc, root);

                foreach (TreeNode node in root.Nodes)
                {
                    funcTree.Nodes.Add(node);
                }
                
                initLicenseType();
            }
        }

        /// <summary>
        /// Prepare all required lookup values
        /// </summary>
        private void initLicenseType()
        {
            // Prepare License Type DataTable
            DataTable dt = new DataTable();
            dt.Columns.Add(this.comboLicenseType.DisplayMember, typeof(System.String));
            dt.Columns.Add(this.comboLicenseType.ValueMember, typeof(System.String));

            // Add DEFAULT
            DataRow r = dt.NewRow();
            r[this.comboLicenseType.DisplayMember] = ClientInfo.msg("(Default)");
            dt.Rows.Add(r);

            // WEB
            r = dt.NewRow();
            r[this.comboLicenseType.ValueMember] = "WEB";
            r[this.comboLicenseType.DisplayMember] = "WEB";
            dt.Rows.Add(r);

            // Marks the lookup rows as unchanged before they become the combo's data source.
            dt.AcceptChanges();

            this.comboLicenseType.DataSource = dt;
        }
        
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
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
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout uiGrid1_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout gridRemark_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout uiCombo1_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.tableUserGroupMember = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.uiButton1 = new lib.ui.control.UIButton();
            this.uiButton2 = new lib.ui.control.UIButton();
            this.pageAccessRight = new System.Windows.Forms.TabPage();
            this.funcTree = new lib.ui.control.UITreeView();
            this.cbAllFunc = new lib.ui.control.UICheckBox();
            this.tableUsers = new System.Data.DataTable();
            this.pageUserGrp = new System.Windows.Forms.TabPage();
            this.uiGrid1 = new lib.ui.control.UIGrid();
            this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
            this.tabInfo = new lib.ui.control.UITabControl();
            this.pageRemark = new System.Windows.Forms.TabPage();
            this.btnDeleteRemark = new lib.ui.control.UIButton();
            this.btnAddRemark = new lib.ui.control.UIButton();
            this.gridRemark = new lib.ui.control.UIGrid();
            this.tableRemark = new System.Data.DataTable();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.gsRemarkName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsRemarkValue = new lib.ui.control.UIGridColumnStyle(this.components);
            this.tableUserAccess = new System.Data.DataTable();
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.uiLabel3 = new lib.ui.control.UILabel();
            this.uiLabel4 = new lib.ui.control.UILabel();
            this.uiTextBox2 = new lib.ui.control.UITextBox();
            this.txtNewPwd = new lib.ui.control.UITextBox();
            this.txtRetypePwd = new lib.ui.control.UITextBox();
            this.txtCode = new lib.ui.control.UITextBox();
            this.controlComponent1 = new lib.ui.collection.ControlComponent(this.components);
            this.uiLabel5 = new lib.ui.control.UILabel();
            this.uiCombo1 = new lib.ui.control.UICombo();
            this.cbChangePwd = new lib.ui.control.UICheckBox();
            this.cbPwdNeverExpire = new lib.ui.control.UICheckBox();
            this.panelUserSummary = new lib.ui.control.UIPanel();
            this.comboLicenseType = new lib.ui.control.UIWinCombo();
            this.uiLabel6 = new lib.ui.control.UILabel();
            this.txtDesktop = new lib.ui.control.UILookupTextBox();
            this.uiLabel7 = new lib.ui.control.UILabel();
            this.lblLoginStatus = new System.Windows.Forms.Label();
            this.uiTaskAction1 = new lib.ui.form.UITaskAction(this.components);
            this.taskResetPwd = new lib.ui.form.UITaskAction(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableUserGroupMember)).BeginInit();
            this.pageAccessRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableUsers)).BeginInit();
            this.pageUserGrp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).BeginInit();
            this.tabInfo.SuspendLayout();
            this.pageRemark.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridRemark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableRemark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableUserAccess)).BeginInit();
            this.panelUserSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // datasetControl
            // 
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                         this.tableUsers,
                                                                         this.tableUserGroupMember,
                                                                         this.tableUserAccess,
                                                                         this.tableRemark});
            this.datasetControl.controlKey = "USER";
            this.datasetControl.keyFieldControls.AddRange(new lib.ui.collection.ControlComponent[] {
                                                                                                       this.controlComponent1});
            this.datasetControl.DataSetOpenAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetOpenAfter);
            this.datasetControl.DataSetSaveAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
            this.datasetControl.DataSetClearAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
            this.datasetControl.DataSetSaveBefore += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.uiControl_DataSetSaveBefore);
            this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
                                                                                       this.uiTaskAction1,
                                                                                       this.taskResetPwd});
            // 
            // tableUserGroupMember
            // 
            this.tableUserGroupMember.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                        this.dataColumn1,
                                                                                        this.dataColumn2});
            this.tableUserGroupMember.TableName = "usergroup_member";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "usergroup_code";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "name";
            // 
            // uiButton1
            // 
            this.uiButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiButton1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.uiButton1.imageName = "usergroup.ico";
            this.uiButton1.imageSize = new System.Drawing.Size(24, 24);
            this.uiButton1.Location = new System.Drawing.Point(8, 193);
            this.uiButton1.Name = "uiButton1";
            this.uiButton1.Size = new System.Drawing.Size(128, 32);
            this.uiButton1.TabIndex = 1;
            this.uiButton1.Text = "=Btn.AddUserGrp";
            this.uiButton1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiButton1.Click += new System.EventHandler(this.uiButton1_Click);
            // 
            // uiButton2
            // 
            this.uiButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.uiButton2.imageName = "usergroup.ico+cancel.ico";
            this.uiButton2.imageSize = new System.Drawing.Size(24, 24);
            this.uiButton2.Location = new System.Drawing.Point(144, 193);
            this.uiButton2.Name = "uiButton2";
            this.uiButton2.Size = new System.Drawing.Size(136, 32);
            this.uiButton2.TabIndex = 2;
            this.uiButton2.Text = "=Btn.DelUserGrp";
            this.uiButton2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiButton2.Click += new System.EventHandler(this.uiButton2_Click);
            // 
            // pageAccessRight
            // 
            this.pageAccessRight.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.funcTree,
                                                                                          this.cbAllFunc});
            this.pageAccessRight.Location = new System.Drawing.Point(4, 21);
            this.pageAccessRight.Name = "pageAccessRight";
            this.pageAccessRight.Size = new System.Drawing.Size(504, 235);
            this.pageAccessRight.TabIndex = 1;
            this.pageAccessRight.Text = "=UserAccessRight";
            // 
            // funcTree
            // 
            this.funcTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.funcTree.CheckBoxes = true;
            this.funcTree.ImageIndex = -1;
            this.funcTree.Location = new System.Drawing.Point(8, 28);
            this.funcTree.Name = "funcTree";
            this.funcTree.SelectedImageIndex = -1;
            this.funcTree.Size = new System.Drawing.Size(488, 200);
            this.funcTree.TabIndex = 0;
            // 
            // cbAllFunc
            // 
            this.cbAllFunc.bindingDataMember = "access_all";
            this.cbAllFunc.bindingDataSource = this.tableUsers;
            this.cbAllFunc.dataType = lib.info.DataType._STRING;
            this.cbAllFunc.Location = new System.Drawing.Point(8, 4);
            this.cbAllFunc.Name = "cbAllFunc";
            this.cbAllFunc.Size = new System.Drawing.Size(304, 24);
            this.cbAllFunc.TabIndex = 1;
            this.cbAllFunc.Text = "=AccessAllFunc";
            this.cbAllFunc.CheckedChanged += new System.EventHandler(this.cbAllFunc_CheckedChanged);
            // 
            // tableUsers
            // 
            this.tableUsers.TableName = "users";
            // 
            // pageUserGrp
            // 
            this.pageUserGrp.AutoScroll = true;
            this.pageUserGrp.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.uiGrid1,
                                                                                      this.uiButton2,
                                                                                      this.uiButton1});
            this.pageUserGrp.Location = new System.Drawing.Point(4, 21);
            this.pageUserGrp.Name = "pageUserGrp";
            this.pageUserGrp.Size = new System.Drawing.Size(504, 235);
            this.pageUserGrp.TabIndex = 0;
            this.pageUserGrp.Text = "=BelongToUserGroup";
            // 
            // uiGrid1
            // 
            this.uiGrid1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.uiGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGrid1.DataSource = this.tableUserGroupMember;
            uiGrid1_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>usergroup_member</Caption><Columns Collection" +
                @"=""true""><Column0 ID=""usergroup_code""><Caption>usergroup_code</Caption><DataMember>usergroup_code</DataMember><Key>usergroup_code</Key><Position>0</Position><Selectable>False</Selectable><Width>234</Width></Column0><Column1 ID=""name""><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>1</Position><Selectable>False</Selectable><Width>234</Width></Column1></Columns><GroupCondition ID="""" /><Key>usergroup_member</Key></RootTable></GridEXLayoutData>";
            this.uiGrid1.DesignTimeLayout = uiGrid1_DesignTimeLayout;
            this.uiGrid1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.uiGrid1.gridAttribute.allowAddNew = false;
            this.uiGrid1.gridAttribute.allowEdit = false;
            this.uiGrid1.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.uiGrid1.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
                                                                                                        this.uiGridColumnStyle1,
                                                                                                        this.uiGridColumnStyle2});
            this.uiGrid1.Location = new System.Drawing.Point(8, 8);
            this.uiGrid1.Name = "uiGrid1";
            this.uiGrid1.Size = new System.Drawing.Size(488, 181);
            this.uiGrid1.TabIndex = 3;
            // 
            // uiGridColumnStyle1
            // 
            this.uiGridColumnStyle1.headerText = "=UserGrpCode";
            this.uiGridColumnStyle1.key = "usergroup_code";
            // 
            // uiGridColumnStyle2
            // 
            this.uiGridColumnStyle2.headerText = "=UserGrpName";
            this.uiGridColumnStyle2.key = "name";
            // 
            // tabInfo
            // 
            this.tabInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tabInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.pageUserGrp,
                                                                                  this.pageAccessRight,
                                                                                  this.pageRemark});
            this.tabInfo.Location = new System.Drawing.Point(8, 148);
            this.tabInfo.Name = "tabInfo";
            this.tabInfo.SelectedIndex = 0;
            this.tabInfo.Size = new System.Drawing.Size(512, 260);
            this.tabInfo.TabIndex = 4;
            // 
            // pageRemark
            // 
            this.pageRemark.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                     this.btnDeleteRemark,
                                                                                     this.btnAddRemark,
                                                                                     this.gridRemark});
            this.pageRemark.Location = new System.Drawing.Point(4, 21);
            this.pageRemark.Name = "pageRemark";
            this.pageRemark.Size = new System.Drawing.Size(504, 235);
            this.pageRemark.TabIndex = 2;
            this.pageRemark.Text = "=Remark";
            // 
            // btnDeleteRemark
            // 
            this.btnDeleteRemark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteRemark.imageSize = new System.Drawing.Size(24, 24);
            this.btnDeleteRemark.Location = new System.Drawing.Point(84, 208);
            this.btnDeleteRemark.Name = "btnDeleteRemark";
            this.btnDeleteRemark.TabIndex = 21;
            this.btnDeleteRemark.Text = "=Btn.Delete";
            this.btnDeleteRemark.Click += new System.EventHandler(this.btnDeleteRemark_Click);
            // 
            // btnAddRemark
            // 
            this.btnAddRemark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddRemark.imageSize = new System.Drawing.Size(24, 24);
            this.btnAddRemark.Location = new System.Drawing.Point(4, 208);
            this.btnAddRemark.Name = "btnAddRemark";
            this.btnAddRemark.TabIndex = 20;
            this.btnAddRemark.Text = "=Btn.Add";
            this.btnAddRemark.Click += new System.EventHandler(this.btnAddRemark_Click);
            // 
            // gridRemark
            // 
            this.gridRemark.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridRemark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRemark.DataSource = this.tableRemark;
            gridRemark_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>user_remark</Caption><Columns Collection=\"tr" +
                @"ue""><Column0 ID=""name""><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>0</Position><Width>225</Width></Column0><Column1 ID=""remark""><Caption>remark</Caption><DataMember>remark</DataMember><Key>remark</Key><Position>1</Position><Width>249</Width></Column1></Columns><GroupCondition ID="""" /><Key>user_remark</Key></RootTable></GridEXLayoutData>";
            this.gridRemark.DesignTimeLayout = gridRemark_DesignTimeLayout;
            this.gridRemark.gridAttribute.allowAddNew = false;
            this.gridRemark.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
                                                                                                           this.gsRemarkName,
                                                                                                           this.gsRemarkValue});
            this.gridRemark.Location = new System.Drawing.Point(4, 4);
            this.gridRemark.Name = "gridRemark";
            this.gridRemark.Size = new System.Drawing.Size(496, 200);
            this.gridRemark.TabIndex = 0;
            // 
            // tableRemark
            // 
            this.tableRemark.Columns.AddRange(new System.Data.DataColumn[] {
                                                                               this.dataColumn3,
                                                                               this.dataColumn4});
            this.tableRemark.TableName = "user_remark";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "name";
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "remark";
            // 
            // gsRemarkName
            // 
            this.gsRemarkName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsRemarkName.headerText = "=Name";
            this.gsRemarkName.key = "name";
            // 
            // gsRemarkValue
            // 
            this.gsRemarkValue.headerText = "=Remark";
            this.gsRemarkValue.key = "remark";
            // 
            // tableUserAccess
            // 
            this.tableUserAccess.TableName = "user_access";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(8, 8);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(84, 23);
            this.uiLabel1.TabIndex = 0;
            this.uiLabel1.Text = "=UserCode";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Location = new System.Drawing.Point(4, 4);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(84, 23);
            this.uiLabel2.TabIndex = 1;
            this.uiLabel2.Text = "=UserName";
            // 
            // uiLabel3
            // 
            this.uiLabel3.Location = new System.Drawing.Point(4, 28);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(84, 23);
            this.uiLabel3.TabIndex = 2;
            this.uiLabel3.Text = "=UserPwd";
            // 
            // uiLabel4
            // 
            this.uiLabel4.Location = new System.Drawing.Point(204, 28);
            this.uiLabel4.Name = "uiLabel4";
            this.uiLabel4.TabIndex = 4;
            this.uiLabel4.Text = "=RetypePwd";
            // 
            // uiTextBox2
            // 
            this.uiTextBox2.bindingDataMember = "name";
            this.uiTextBox2.bindingDataSource = this.tableUsers;
            this.uiTextBox2.Location = new System.Drawing.Point(92, 4);
            this.uiTextBox2.Name = "uiTextBox2";
            this.uiTextBox2.Size = new System.Drawing.Size(416, 22);
            this.uiTextBox2.TabIndex = 2;
            this.uiTextBox2.Text = "";
            // 
            // txtNewPwd
            // 
            this.txtNewPwd.bindingDataMember = "";
            this.txtNewPwd.Location = new System.Drawing.Point(92, 28);
            this.txtNewPwd.Name = "txtNewPwd";
            this.txtNewPwd.PasswordChar = '*';
            this.txtNewPwd.Size = new System.Drawing.Size(96, 22);
            this.txtNewPwd.TabIndex = 30;
            this.txtNewPwd.Text = "";
            // 
            // txtRetypePwd
            // 
            this.txtRetypePwd.bindingDataMember = "";
            this.txtRetypePwd.Location = new System.Drawing.Point(308, 28);
            this.txtRetypePwd.Name = "txtRetypePwd";
            this.txtRetypePwd.PasswordChar = '*';
            this.txtRetypePwd.Size = new System.Drawing.Size(96, 22);
            this.txtRetypePwd.TabIndex = 40;
            this.txtRetypePwd.Text = "";
            // 
            // txtCode
            // 
            this.txtCode.bindingDataMember = "user_code";
            this.txtCode.bindingDataSource = this.tableUsers;
            this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtCode.Location = new System.Drawing.Point(96, 8);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(96, 22);
            this.txtCode.TabIndex = 0;
            this.txtCode.Text = "";
            this.controlComponent1.control = this.txtCode;
            this.controlComponent1.isSearchControl = true;
            // 
            // uiLabel5
            // 
            this.uiLabel5.Location = new System.Drawing.Point(4, 52);
            this.uiLabel5.Name = "uiLabel5";
            this.uiLabel5.Size = new System.Drawing.Size(84, 23);
            this.uiLabel5.TabIndex = 6;
            this.uiLabel5.Text = "=UserStatus";
            // 
            // uiCombo1
            // 
            this.uiCombo1.BackColor = System.Drawing.SystemColors.Window;
            this.uiCombo1.bindingDataMember = "user_status";
            this.uiCombo1.bindingDataSource = this.tableUsers;
            this.uiCombo1.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            uiCombo1_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition ID=\"\" /></RootTable><WatermarkImage" +
                " /><AllowEdit>False</AllowEdit><ExpandableGroups>False</ExpandableGroups><Group" +
                "ByBoxVisible>False</GroupByBoxVisible><HideSelection>Highlight</HideSelection></" +
                "GridEXLayoutData>";
            this.uiCombo1.DesignTimeLayout = uiCombo1_DesignTimeLayout;
            this.uiCombo1.DisplayMember = "";
            this.uiCombo1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.uiCombo1.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Bottom;
            this.uiCombo1.Location = new System.Drawing.Point(92, 52);
            this.uiCombo1.lookupCondition = "USER_STATUS";
            this.uiCombo1.lookupKey = "SYS_LOOKUP";
            this.uiCombo1.Name = "uiCombo1";
            this.uiCombo1.Size = new System.Drawing.Size(176, 22);
            this.uiCombo1.TabIndex = 50;
            this.uiCombo1.ValueMember = "";
            // 
            // cbChangePwd
            // 
            this.cbChangePwd.bindingDataMember = "";
            this.cbChangePwd.dataType = lib.info.DataType._STRING;
            this.cbChangePwd.Location = new System.Drawing.Point(92, 72);
            this.cbChangePwd.Name = "cbChangePwd";
            this.cbChangePwd.Size = new System.Drawing.Size(296, 24);
            this.cbChangePwd.TabIndex = 70;
            this.cbChangePwd.Text = "=UIViewUser.ChangePwd";
            // 
            // cbPwdNeverExpire
            // 
            this.cbPwdNeverExpire.bindingDataMember = "";
            this.cbPwdNeverExpire.dataType = lib.info.DataType._STRING;
            this.cbPwdNeverExpire.Location = new System.Drawing.Point(308, 52);
            this.cbPwdNeverExpire.Name = "cbPwdNeverExpire";
            this.cbPwdNeverExpire.Size = new System.Drawing.Size(200, 24);
            this.cbPwdNeverExpire.TabIndex = 60;
            this.cbPwdNeverExpire.Text = "=UIViewUser.PwdNeverExpiry";
            // 
            // panelUserSummary
            // 
            this.panelUserSummary.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                           this.comboLicenseType,
                                                                                           this.uiLabel6,
                                                                                           this.txtDesktop,
                                                                                           this.txtRetypePwd,
                                                                                           this.uiLabel2,
                                                                                           this.txtNewPwd,
                                                                                           this.uiLabel5,
                                                                                           this.uiTextBox2,
                                                                                           this.cbPwdNeverExpire,
                                                                                           this.uiCombo1,
                                                                                           this.uiLabel4,
                                                                                           this.uiLabel3,
                                                                                           this.cbChangePwd,
                                                                                           this.uiLabel7});
            this.panelUserSummary.Location = new System.Drawing.Point(4, 28);
            this.panelUserSummary.Name = "panelUserSummary";
            this.panelUserSummary.Size = new System.Drawing.Size(516, 120);
            this.panelUserSummary.TabIndex = 14;
            // 
            // comboLicenseType
            // 
            this.comboLicenseType.bindingDataMember = "license_type";
            this.comboLicenseType.bindingDataSource = this.tableUsers;
            this.comboLicenseType.Location = new System.Drawing.Point(436, 76);
            this.comboLicenseType.Name = "comboLicenseType";
            this.comboLicenseType.Size = new System.Drawing.Size(72, 20);
            this.comboLicenseType.TabIndex = 80;
            // 
            // uiLabel6
            // 
            this.uiLabel6.Location = new System.Drawing.Point(8, 96);
            this.uiLabel6.Name = "uiLabel6";
            this.uiLabel6.Size = new System.Drawing.Size(296, 23);
            this.uiLabel6.TabIndex = 15;
            this.uiLabel6.Text = "=UIViewUser.LoadDesktopFromUser";
            // 
            // txtDesktop
            // 
            this.txtDesktop.bindingDataMember = "load_desktop_from_user";
            this.txtDesktop.bindingDataSource = this.tableUsers;
            this.txtDesktop.Location = new System.Drawing.Point(308, 96);
            this.txtDesktop.lookupKey = "USER";
            this.txtDesktop.Name = "txtDesktop";
            this.txtDesktop.Size = new System.Drawing.Size(96, 22);
            this.txtDesktop.TabIndex = 90;
            this.txtDesktop.Text = "";
            // 
            // uiLabel7
            // 
            this.uiLabel7.Location = new System.Drawing.Point(396, 72);
            this.uiLabel7.Name = "uiLabel7";
            this.uiLabel7.Size = new System.Drawing.Size(36, 23);
            this.uiLabel7.TabIndex = 16;
            this.uiLabel7.Text = "=Type";
            // 
            // lblLoginStatus
            // 
            this.lblLoginStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLoginStatus.ForeColor = System.Drawing.Color.Red;
            this.lblLoginStatus.Location = new System.Drawing.Point(200, 8);
            this.lblLoginStatus.Name = "lblLoginStatus";
            this.lblLoginStatus.Size = new System.Drawing.Size(320, 23);
            this.lblLoginStatus.TabIndex = 15;
            this.lblLoginStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiTaskAction1
            // 
            this.uiTaskAction1.enabled = false;
            // 
            // taskResetPwd
            // 
            this.taskResetPwd.imageName = "ok.ico";
            this.taskResetPwd.toolTipText = "=ViewUser.ResetPwd";
            this.taskResetPwd.ActionPerformed += new System.EventHandler(this.taskResetPwd_ActionPerformed);
            // 
            // UIViewUser
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.panelUserSummary,
                                                                          this.tabInfo,
                                                                          this.txtCode,
                                                                          this.uiLabel1,
                                                                          this.lblLoginStatus});
            this.Name = "UIViewUser";
            this.Size = new System.Drawing.Size(528, 416);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableUserGroupMember)).EndInit();
            this.pageAccessRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableUsers)).EndInit();
            this.pageUserGrp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).EndInit();
            this.tabInfo.ResumeLayout(false);
            this.pageRemark.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridRemark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableRemark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableUserAccess)).EndInit();
            this.panelUserSummary.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void displayTreeNode(TreeNode a_tree)
		{
			foreach (TreeNode sub in a_tree.Nodes)
			{	
				displayTreeNode(sub);
			}
		}

		/// <summary>
		/// Sets each tree node's checkbox from the user_access rows. For example, if rows exist for
		/// F01 only, the node with id F01 is checked and F02 is unchecked. Nodes with an empty id
		/// are left as they are.
		/// </summary>
		private void initFuncAccessTree()
		{
			IDictionary map = new Hashtable();
			// Select() returns current rows only, so rows already marked deleted are not put in
			// the map.
			foreach (DataRow dr in this.tableUserAccess.Select())
			{
				map[dr["func_code"]] = dr;
			}

			IList nodes = funcTree.getAllChildTreeNodes();

			foreach (UITreeNode node in nodes)
			{
				if (node != null)
                	debugOut("init node id = " + node.id);
				if (node != null
					&& !Library.isEmpty(node.id))
				{
					node.Checked = (map.Contains(node.id));
				}
			}
			
			// Called after every checkbox has been set.
			funcTree.initTree();
		}

		/// <summary>
		/// Reverses initFuncAccessTree. A checked node with no row gets a new row holding its
		/// func_code; an unchecked node that has a row gets that row marked deleted. Rows for nodes
		/// that match neither case are left unchanged.
		/// </summary>
		private void updateFuncAccessTable()
		{
			IDictionary map = new Hashtable();
			foreach (DataRow dr in this.tableUserAccess.Select())
			{
				map[dr["func_code"]] = dr;
			}

			IList nodes = funcTree.getAllChildTreeNodes();
			
			foreach (UITreeNode node in nodes)
			{
				if (node != null
					&& !Library.isEmpty(node.id))
				{					
					if (node.Checked) 
					{
						if (!map.Contains(node.id))
						{
							DataRow dr = this.tableUserAccess.NewRow();
							dr["func_code"] = node.id;
							this.tableUserAccess.Rows.Add(dr);
						}					
					}
					else
					{
						// The Hashtable indexer returns null for a missing key, which the next
						// test relies on.
						DataRow existingDataRow = (DataRow)map[node.id];
						
						if (existingDataRow != null)
						{
							existingDataRow.Delete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Expects row 0 of tableUsers to exist once a user has been loaded.
		/// </summary>
		private void uiControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			initFuncAccessTree();
			// clear passwords first
			txtNewPwd.Text = null;
			txtRetypePwd.Text = null;

			// get password info
			ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			string userCode = tableUsers.Rows[0]["user_code"].ToString();
			PasswordInfo pwdInfo = svr.getPasswordInfo("DEFAULT", userCode);
			cbChangePwd.Checked = pwdInfo.forceChangePassword;
			cbPwdNeverExpire.Checked = pwdInfo.passwordNeverExpired;
			foreach (DataRow dr in this.tableRemark.Rows)
			{
				// Remark rows are loaded with remark_code; their display name comes from the
				// message key "Lookup.USER_REMARK." followed by that code.
				dr["name"] = ClientInfo.msg("Lookup.USER_REMARK." + dr["remark_code"]);
			}
			
			// Accepts the name values just filled in, so opening a user does not leave the remark
			// table with pending changes.
			tableRemark.AcceptChanges();
			showUserLoginStatus(userCode);
		}

		private void showUserLoginStatus(string a_user)
		{
			ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			string loginStatus = svr.getLoginStatus(ClientInfo.CurrentLanguage, "DEFAULT", a_user);
			if (!Library.isEmpty(loginStatus))
			{
				this.lblLoginStatus.Text = ClientInfo.msg("Status") + " : " + loginStatus;
			}
			else
			{
				this.lblLoginStatus.Text = null;
			}
		}

		/// <summary>
		/// Opens the USER_GROUP lookup and adds the chosen rows to tableUserGroupMember, using
		/// usergroup_code as the key column.
		/// </summary>
		private void uiButton1_Click(object sender, EventArgs e)
		{
			UIViewLookup.selectDataRow(this, "USER_GROUP", null, this.tableUserGroupMember, "usergroup_code", "usergroup_code,name");
		}

		private void uiButton2_Click(object sender, EventArgs e)
		{
			uiGrid1.deleteSelectedRows();
		}

		private void uiControl_DataSetSaveBefore(object sender, lib.ui.appform.UIDataSetControlDataSetCancelEventArgs e)
		{
			// Runs first so that the state of the tree reaches tableUserAccess before the save
			// goes ahead.
			updateFuncAccessTable();
			DataRow head = tableUsers.Rows[0];
			head["user_code"] = head["user_code"];
			// The password is checked when either box is filled, so one left empty is refused
			// as a mismatch.
			if (!Library.isEmpty(txtNewPwd.Text) 
				|| !Library.isEmpty(txtRetypePwd.Text))
			{
				if (txtNewPwd.Text != txtRetypePwd.Text)
				{
					// Both boxes must hold the same text before the server is asked to validate
					// the password.
					throw new AppException("Error.DifferentPwd");
				}
				ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
				// Checks the new password against the server's rules for this user code.
				svr.validatePassword("DEFAULT", head["user_code"].ToString(), txtNewPwd.Text);
			}

		}

        /// <summary>
        /// Has an empty body, so calls such as the one in initFuncAccessTree produce no output.
        /// </summary>
        private void debugOut(object a_msg, params object[] a_param)
        {
        }

        /// <summary>
        /// Prepares a blank record. Every tree node with an id is unchecked, since tableUserAccess
        /// has no rows, and the password fields and login status are cleared.
        /// </summary>
        private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
        {
            initFuncAccessTree();
            // clear passwords first
            txtNewPwd.Text = null;
            txtRetypePwd.Text = null;

            // clear login status
            this.lblLoginStatus.Text = null;

            // get default password policy
            ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
            DataTable policy = svr.getPasswordPolicy("DEFAULT");

            // The status is written through the current editing row and committed with
            // endCurrentEdit, so the bound combo shows "A".
            DataRow dr = currentEditingRow(tableUsers);
            dr["user_status"] = "A";
            endCurrentEdit(tableUsers);

            // The flag comes from row 0 of the password policy; only the value "Y" checks the box.
            cbChangePwd.Checked = policy.Rows[0]["change_pwd_on_next_login"].ToString() == "Y";
            cbPwdNeverExpire.Checked = false;
        }
		/// <summary>
		/// Disabling the tree keeps its checks as they are, and updateFuncAccessTable still writes
		/// them to tableUserAccess when the user is saved.
		/// </summary>
		private void cbAllFunc_CheckedChanged(object sender, System.EventArgs e)
		{
			// disable all checkbox
			funcTree.Enabled = !cbAllFunc.Checked;
		}

		/// <summary>
		/// Runs after the user rows are saved, so the password calls use the saved user code.
		/// </summary>
		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			string userCode = tableUsers.Rows[0]["user_code"].ToString();
            ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			// The save-before handler has already required both boxes to match, so this sets the
			// password only when both are filled.
			if (!Library.isEmpty(txtNewPwd.Text) 
				&& !Library.isEmpty(txtRetypePwd.Text))
			{
				svr.setPassword("DEFAULT", userCode, txtNewPwd.Text);
			}

			// The two flags are sent on every save, whether or not a new password was entered.
			PasswordInfo pwdInfo = new PasswordInfo();
			pwdInfo.forceChangePassword = cbChangePwd.Checked;
			pwdInfo.passwordNeverExpired = cbPwdNeverExpire.Checked;
			svr.setPasswordInfo("DEFAULT", userCode, pwdInfo);

		}

		private void btnAddRemark_Click(object sender, System.EventArgs e)
		{
			// Opens the USER_REMARK lookup and adds the chosen rows to tableRemark, using
			// remark_code as the key column.
			UIViewLookup.selectDataRow(this, "USER_REMARK", null, this.tableRemark, "remark_code", "remark_code, name");
		}

		private void btnDeleteRemark_Click(object sender, System.EventArgs e)
		{
			this.gridRemark.deleteSelectedRows();
		}

		/// <summary>
		/// Works on the current editing row. After the user confirms, it resets the password status
		/// on the server and then shows the refreshed login status.
		/// </summary>
		private void taskResetPwd_ActionPerformed(object sender, EventArgs e)
		{
			DataRow dr = currentEditingRow(this.tableUsers);
			string userCode = dr["user_code"].ToString();
			if (ClientLib.showConfirm(this,
										ClientInfo.msg("Msg.Ask", this.taskResetPwd.toolTipText + " (" + userCode + ")"),
										MessageBoxButtons.YesNo)
					== DialogResult.Yes)
			{
				ISecurityService svr = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
				svr.resetPasswordStatus("DEFAULT", userCode);
				this.showUserLoginStatus(userCode);
				ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", this.taskResetPwd.toolTipText));
			}
		}
	}
}
