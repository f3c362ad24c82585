/*
 * Maintains one user group through the base form's dataset: the header fields bind to
 * tableUserGroup, the members grid shows tableMember, and a checkbox tree of all functions edits
 * tableAccess. Rows flow between tree and table in two directions. initFuncAccessTree copies
 * tableAccess into the check marks after a load or clear. updateFuncAccessTable writes the check
 * marks back just before a save. Edits to the tree therefore reach tableAccess only at save time.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using lib.info;
using lib.service;
using lib.util;

using lib.ui.control;
using lib.ui.collection;
using lib.ui.util;
using lib.ui;

namespace lib.ui.appform
{
	/// <summary>
	/// Maintenance view for user groups, their members and function access rights.
	/// </summary>
	public class UIViewUserGroup : lib.ui.appform.UIControlFormView
	{
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UITabControl uiTabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private lib.ui.control.UIButton uiButton2;
		private lib.ui.control.UIButton uiButton1;
		private lib.ui.control.UITextBox txtName;
		private lib.ui.control.UITextBox txtCode;
		private System.Data.DataTable tableMember;
		private System.Data.DataTable tableAccess;
		private System.ComponentModel.IContainer components;
		private lib.ui.control.UITreeView funcTree;
		private lib.ui.control.UIGrid uiGrid;
		private System.Data.DataTable tableUserGroup;
		private System.Data.DataColumn dataColumn2;
		private lib.ui.collection.ControlComponent controlComponent1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		private lib.ui.control.UICheckBox cbAllFunc;
		private System.Data.DataColumn dataColumn3;

		public UIViewUserGroup()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			init();
		}

		private void init()
		{		
		}

		public override void initializeUI()
		{
			base.initializeUI();

			// The function tree is filled only at run time; in design mode no service call is made
			// and the tree stays empty.
			if(!ClientLib.isDesignMode(this))
			{
				ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
				DataTable allFuncs = service.getAllFunction(ClientInfo.CurrentLanguage);
				UITreeNode root = new UITreeNode();
				UILib.constructFunctionHierachy(allFuncs, root);
				// Nodes are built under a throwaway root and then moved to the tree's top level,
				// so that root never appears in funcTree.
				foreach(TreeNode node in root.Nodes)
				{
					funcTree.Nodes.Add(node);
				}
			}
		    	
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
   			Janus.Windows.GridEX.GridEXLayout uiGrid_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.uiButton1 = new lib.ui.control.UIButton();
            this.uiButton2 = new lib.ui.control.UIButton();
            this.uiTabControl1 = new lib.ui.control.UITabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.uiGrid = new lib.ui.control.UIGrid();
            this.tableMember = new System.Data.DataTable();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.funcTree = new lib.ui.control.UITreeView();
            this.cbAllFunc = new lib.ui.control.UICheckBox();
            this.tableUserGroup = new System.Data.DataTable();
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.tableAccess = new System.Data.DataTable();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.txtCode = new lib.ui.control.UITextBox();
            this.txtName = new lib.ui.control.UITextBox();
            this.controlComponent1 = new lib.ui.collection.ControlComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.uiTabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableMember)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableUserGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableAccess)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet
            // 
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                         this.tableUserGroup,
                                                                         this.tableMember,
                                                                         this.tableAccess});
            // 
            // datasetControl
            // 
            this.datasetControl.controlKey = "USER_GROUP";
            this.datasetControl.keyFieldControls.AddRange(new lib.ui.collection.ControlComponent[] {
                                                                                                       this.controlComponent1});
            this.datasetControl.DataSetSaveBefore += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.uiControl_DataSetSaveBefore);
            this.datasetControl.DataSetClearAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetClearAfter);
            this.datasetControl.DataSetOpenAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetOpenAfter);
            // 
            // uiButton1
            // 
            this.uiButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiButton1.imageName = "user.ico";
            this.uiButton1.imageSize = new System.Drawing.Size(24, 24);
            this.uiButton1.Location = new System.Drawing.Point(8, 256);
            this.uiButton1.Name = "uiButton1";
            this.uiButton1.Size = new System.Drawing.Size(96, 32);
            this.uiButton1.TabIndex = 1;
            this.uiButton1.Text = "=Btn.AddUser";
            this.uiButton1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiButton1.Click += new System.EventHandler(this.uiButton1_Click);
            // 
            // uiButton2
            // 
            this.uiButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiButton2.imageName = "user.ico+cancel.ico";
            this.uiButton2.imageSize = new System.Drawing.Size(24, 24);
            this.uiButton2.Location = new System.Drawing.Point(112, 256);
            this.uiButton2.Name = "uiButton2";
            this.uiButton2.Size = new System.Drawing.Size(104, 32);
            this.uiButton2.TabIndex = 2;
            this.uiButton2.Text = "=Btn.DelUser";
            this.uiButton2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.uiButton2.Click += new System.EventHandler(this.uiButton2_Click);
            // 
            // uiTabControl1
            // 
            this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.uiTabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.tabPage1,
                                                                                        this.tabPage2});
            this.uiTabControl1.Location = new System.Drawing.Point(8, 56);
            this.uiTabControl1.Name = "uiTabControl1";
            this.uiTabControl1.SelectedIndex = 0;
            this.uiTabControl1.Size = new System.Drawing.Size(536, 320);
            this.uiTabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.AutoScroll = true;
            this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.uiGrid,
                                                                                   this.uiButton2,
                                                                                   this.uiButton1});
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(528, 294);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "=GrpUsers";
            // 
            // uiGrid
            // 
            this.uiGrid.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.uiGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.uiGrid.DataSource = this.tableMember;
            uiGrid_DesignTimeLayout.LayoutString = @"<GridEXLayoutData><RootTable><Caption>usergroup_member</Caption><Columns Collection=""true""><Column0 ID=""user_code""><Caption>user_code</Caption><DataMember>user_code</DataMember><Key>user_code</Key><Position>0</Position></Column0><Column1 ID=""name""><Caption>name</Caption><DataMember>name</DataMember><Key>name</Key><Position>1</Position></Column1></Columns><GroupCondition ID="""" /><Key>usergroup_member</Key></RootTable></GridEXLayoutData>";
            this.uiGrid.DesignTimeLayout = uiGrid_DesignTimeLayout;
            this.uiGrid.gridAttribute.allowAddNew = false;
            this.uiGrid.gridAttribute.allowEdit = false;
            this.uiGrid.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.uiGrid.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
                                                                                                       this.uiGridColumnStyle1,
                                                                                                       this.uiGridColumnStyle2});
            this.uiGrid.Location = new System.Drawing.Point(8, 8);
            this.uiGrid.Name = "uiGrid";
            this.uiGrid.Size = new System.Drawing.Size(512, 240);
            this.uiGrid.TabIndex = 3;
            // 
            // tableMember
            // 
            this.tableMember.Columns.AddRange(new System.Data.DataColumn[] {
                                                                               this.dataColumn2,
                                                                               this.dataColumn3});
            this.tableMember.TableName = "usergroup_member";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "user_code";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "name";
            // 
            // uiGridColumnStyle1
            // 
            this.uiGridColumnStyle1.headerText = "=UserCode";
            this.uiGridColumnStyle1.key = "user_code";
            // 
            // uiGridColumnStyle2
            // 
            this.uiGridColumnStyle2.headerText = "=UserName";
            this.uiGridColumnStyle2.key = "name";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.funcTree,
                                                                                   this.cbAllFunc});
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(528, 294);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "=GrpAccessRight";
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
            this.funcTree.Size = new System.Drawing.Size(512, 259);
            this.funcTree.TabIndex = 6;
            // 
            // cbAllFunc
            // 
            this.cbAllFunc.bindingDataMember = "access_all";
            this.cbAllFunc.bindingDataSource = this.tableUserGroup;
            this.cbAllFunc.dataType = lib.info.DataType.String;
            this.cbAllFunc.Location = new System.Drawing.Point(12, 4);
            this.cbAllFunc.Name = "cbAllFunc";
            this.cbAllFunc.Size = new System.Drawing.Size(304, 24);
            this.cbAllFunc.TabIndex = 1;
            this.cbAllFunc.Text = "=AccessAllFunc";
            this.cbAllFunc.Value = "N";
            this.cbAllFunc.CheckedChanged += new System.EventHandler(this.cbAllFunc_CheckedChanged);
            // 
            // tableUserGroup
            // 
            this.tableUserGroup.TableName = "usergroup";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(16, 8);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.TabIndex = 2;
            this.uiLabel1.Text = "=UserGrpCode";
            // 
            // tableAccess
            // 
            this.tableAccess.TableName = "usergroup_access";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Location = new System.Drawing.Point(16, 32);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.TabIndex = 3;
            this.uiLabel2.Text = "=UserGrpName";
            // 
            // txtCode
            // 
            this.txtCode.bindingDataMember = "usergroup_code";
            this.txtCode.bindingDataSource = this.tableUserGroup;
            this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtCode.Location = new System.Drawing.Point(120, 8);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(96, 20);
            this.txtCode.TabIndex = 0;
            this.txtCode.Text = "USERGROUP.USERGROUP_CODE";
            this.txtCode.Value = "USERGROUP.USERGROUP_CODE";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.bindingDataMember = "name";
            this.txtName.bindingDataSource = this.tableUserGroup;
            this.txtName.Location = new System.Drawing.Point(120, 32);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(400, 20);
            this.txtName.TabIndex = 2;
            this.txtName.Text = "USERGROUP.NAME";
            this.txtName.Value = "USERGROUP.NAME";
            // 
            // controlComponent1
            // 
            this.controlComponent1.control = this.txtCode;
            // 
            // UIViewUserGroup
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.uiTabControl1,
                                                                          this.uiLabel2,
                                                                          this.uiLabel1,
                                                                          this.txtName,
                                                                          this.txtCode});
            this.Name = "UIViewUserGroup";
            this.Size = new System.Drawing.Size(552, 384);
            this.Load += new System.EventHandler(this.UIViewUserGroup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.uiTabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableMember)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableUserGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableAccess)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void UIViewUserGroup_Load(object sender, System.EventArgs e)
		{
			
		}

		private void uiControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{	    
			// Check marks are rebuilt from the freshly opened tableAccess rows, so the tree never
			// shows the previous group's rights.
			initFuncAccessTree();
			txtName.Focus();
		}

		private void uiControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			initFuncAccessTree();
			// After a clear, focus goes to the code box, which is the dataset control's key field
			// through controlComponent1.
			txtCode.Focus();
		}

		private void uiButton1_Click(object sender, System.EventArgs e)
		{
			// Passes tableMember as the target table, user_code as the key column and
			// "user_code,name" as the columns to fill.
			UIViewLookup.selectDataRow(this, "USER", null, tableMember, "user_code", "user_code,name");
		}

		private void uiButton2_Click(object sender, System.EventArgs e)
		{
			uiGrid.deleteSelectedRows();
		}

		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		private void initFuncAccessTree()
		{
			// Maps func_code to its row; if two rows share a func_code, the later one replaces the
			// earlier in the map.
			IDictionary accessTable = new Hashtable();
			foreach(DataRow row in tableAccess.Select())
			{
				accessTable[row["func_code"]] = row;
			}


			IList nodes = funcTree.getAllChildTreeNodes();
			foreach(UITreeNode node in nodes)
			{
				if(node != null && !Library.isEmpty(node.id))
				{
					// Nodes with an empty id are skipped. Every other node is checked exactly when
					// its id is a func_code in tableAccess.
					node.Checked = accessTable.Contains(node.id);
				}
			}
			funcTree.initTree();
		}

		private void updateFuncAccessTable()
		{
			// Select() with no arguments returns only current rows. A row already deleted is
			// therefore absent here, and re-checking its node adds a fresh row.
			IDictionary accessTable = new Hashtable();
			foreach(DataRow row in tableAccess.Select())
			{
				accessTable[row["func_code"]] = row;
			}

			IList nodes = funcTree.getAllChildTreeNodes();
			foreach(UITreeNode node in nodes)
			{
				if(node != null && !Library.isEmpty(node.id))
				{
					if(node.Checked)
					{
						// For example, checked node "F01" with no row gets a new row holding only
						// func_code "F01". An unchecked node whose row exists has that row
						// deleted.
						if(!accessTable.Contains(node.id))
						{
							//add a new function
							DataRow rowAccess = tableAccess.NewRow();
							rowAccess["func_code"] = node.id;
							tableAccess.Rows.Add(rowAccess);
						}
					}
					else
					{
                        DataRow rowAccess = (DataRow)accessTable[node.id];
						if(rowAccess != null)
						{
							rowAccess.Delete();
						}
						
					}
				}
			}
		}

		private void uiControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e)
		{
			// Syncs tableAccess from the tree before the dataset is saved, so unsaved tree edits
			// are included.
			updateFuncAccessTable();
		}

		private void cbAllFunc_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling the tree keeps its check marks, and updateFuncAccessTable still writes
			// them to tableAccess at save.
			funcTree.Enabled = !cbAllFunc.Checked;
		}

    }
}
