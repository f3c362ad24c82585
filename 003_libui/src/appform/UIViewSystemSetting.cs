/*
 * A settings view binds text boxes, check boxes and shortcut-key editors to the system_setting
 * table. The inherited dataset control opens that table on init under key SYS_SETTING and keeps it
 * shown after saving. Once data is open, focus moves to the first check box; after a save, the
 * cache entry SystemSetting.Get is removed and client settings are reset.
 */
using System.Data;

using lib.data;
using lib.info;
using lib.ui.control;
using lib.util;

namespace lib.ui.appform
{
    public partial class UIViewSystemSetting : UIControlFormView
    {
        private System.ComponentModel.IContainer components = null;

        public UIViewSystemSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from a finalizer.
        /// </summary>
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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.cbTodayNews = new lib.ui.control.UICheckBox();
			this.tableSetting = new System.Data.DataTable();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.uiTextBox1 = new lib.ui.control.UITextBox();
			this.uiTextBox2 = new lib.ui.control.UITextBox();
			this.tabControl = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.uiTextBox7 = new lib.ui.control.UITextBox();
			this.uiLabel12 = new lib.ui.control.UILabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.uiLabel8 = new lib.ui.control.UILabel();
			this.uiTextBox5 = new lib.ui.control.UITextBox();
			this.uiTextBox3 = new lib.ui.control.UITextBox();
			this.uiLabel10 = new lib.ui.control.UILabel();
			this.uiTextBox6 = new lib.ui.control.UITextBox();
			this.uiLabel11 = new lib.ui.control.UILabel();
			this.uiCheckBox1 = new lib.ui.control.UICheckBox();
			this.uiTextBox4 = new lib.ui.control.UITextBox();
			this.uiLabel9 = new lib.ui.control.UILabel();
			this.uiGroupBox1 = new lib.ui.control.UIGroupBox();
			this.keyDelete = new lib.ui.control.UIShortcutKeyEdit();
			this.keySave = new lib.ui.control.UIShortcutKeyEdit();
			this.keyClear = new lib.ui.control.UIShortcutKeyEdit();
			this.keyOpen = new lib.ui.control.UIShortcutKeyEdit();
			this.keyExit = new lib.ui.control.UIShortcutKeyEdit();
			this.uiLabel7 = new lib.ui.control.UILabel();
			this.uiLabel6 = new lib.ui.control.UILabel();
			this.uiLabel5 = new lib.ui.control.UILabel();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.uiLabel3 = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.uiGroupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableSetting});
			// 
			// datasetControl
			// 
			this.datasetControl.clearAfterSave = false;
			this.datasetControl.controlKey = "SYS_SETTING";
			this.datasetControl.openWhenInit = true;
			this.datasetControl.DataSetOpenAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetOpenAfter);
			this.datasetControl.DataSetSaveAfter += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			this.datasetControl.DataSetSaveBefore += new lib.ui.appform.UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.uiControl_DataSetSaveBefore);
			// 
			// tbNew
			// 
			this.tbNew.visible = false;
			// 
			// tbDelete
			// 
			this.tbDelete.visible = false;
			// 
			// cbTodayNews
			// 
			this.cbTodayNews.bindingDataMember = "display_today_news";
			this.cbTodayNews.bindingDataSource = this.tableSetting;
			this.cbTodayNews.dataType = lib.info.DataType.VarChar;
			this.cbTodayNews.Location = new System.Drawing.Point(8, 4);
			this.cbTodayNews.Name = "cbTodayNews";
			this.cbTodayNews.Size = new System.Drawing.Size(256, 24);
			this.cbTodayNews.TabIndex = 0;
			this.cbTodayNews.Text = "=UIViewSystemSetting.DisplayTodayNews";
			// 
			// tableSetting
			// 
			this.tableSetting.TableName = "system_setting";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(60, 23);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=EmailServer";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(8, 52);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(104, 23);
			this.uiLabel2.TabIndex = 2;
			this.uiLabel2.Text = "=Email";
			// 
			// uiTextBox1
			// 
			this.uiTextBox1.bindingDataMember = "email_server";
			this.uiTextBox1.bindingDataSource = this.tableSetting;
			this.uiTextBox1.Location = new System.Drawing.Point(72, 8);
			this.uiTextBox1.Name = "uiTextBox1";
			this.uiTextBox1.Size = new System.Drawing.Size(132, 22);
			this.uiTextBox1.TabIndex = 1;
			this.uiTextBox1.Text = "";
			// 
			// uiTextBox2
			// 
			this.uiTextBox2.bindingDataMember = "email_from";
			this.uiTextBox2.bindingDataSource = this.tableSetting;
			this.uiTextBox2.Location = new System.Drawing.Point(116, 52);
			this.uiTextBox2.Name = "uiTextBox2";
			this.uiTextBox2.Size = new System.Drawing.Size(184, 22);
			this.uiTextBox2.TabIndex = 2;
			this.uiTextBox2.Text = "";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.tabPage1});
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(520, 288);
			this.tabControl.TabIndex = 5;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.uiTextBox7,
																				   this.uiLabel12,
																				   this.panel1,
																				   this.uiTextBox6,
																				   this.uiLabel11,
																				   this.uiCheckBox1,
																				   this.uiTextBox4,
																				   this.uiLabel9,
																				   this.uiGroupBox1,
																				   this.uiTextBox2,
																				   this.cbTodayNews,
																				   this.uiLabel2});
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(512, 263);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=UIViewSystemSetting.Setting1";
			// 
			// uiTextBox7
			// 
			this.uiTextBox7.AcceptsReturn = true;
			this.uiTextBox7.bindingDataMember = "login_msg";
			this.uiTextBox7.bindingDataSource = this.tableSetting;
			this.uiTextBox7.Location = new System.Drawing.Point(116, 76);
			this.uiTextBox7.Multiline = true;
			this.uiTextBox7.Name = "uiTextBox7";
			this.uiTextBox7.Size = new System.Drawing.Size(388, 72);
			this.uiTextBox7.TabIndex = 26;
			this.uiTextBox7.Text = "";
			// 
			// uiLabel12
			// 
			this.uiLabel12.Location = new System.Drawing.Point(8, 76);
			this.uiLabel12.Name = "uiLabel12";
			this.uiLabel12.Size = new System.Drawing.Size(104, 40);
			this.uiLabel12.TabIndex = 25;
			this.uiLabel12.Text = "=UIViewSystemSetting.ShowAtLogin";
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.uiLabel8,
																				 this.uiTextBox5,
																				 this.uiTextBox1,
																				 this.uiTextBox3,
																				 this.uiLabel10,
																				 this.uiLabel1});
			this.panel1.Location = new System.Drawing.Point(12, 116);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(40, 32);
			this.panel1.TabIndex = 24;
			this.panel1.Visible = false;
			// 
			// uiLabel8
			// 
			this.uiLabel8.Location = new System.Drawing.Point(8, 32);
			this.uiLabel8.Name = "uiLabel8";
			this.uiLabel8.Size = new System.Drawing.Size(60, 23);
			this.uiLabel8.TabIndex = 7;
			this.uiLabel8.Text = "=FaxServer";
			// 
			// uiTextBox5
			// 
			this.uiTextBox5.bindingDataMember = "fax_no";
			this.uiTextBox5.bindingDataSource = this.tableSetting;
			this.uiTextBox5.Location = new System.Drawing.Point(72, 56);
			this.uiTextBox5.Name = "uiTextBox5";
			this.uiTextBox5.Size = new System.Drawing.Size(132, 22);
			this.uiTextBox5.TabIndex = 21;
			this.uiTextBox5.Text = "";
			// 
			// uiTextBox3
			// 
			this.uiTextBox3.bindingDataMember = "fax_server";
			this.uiTextBox3.bindingDataSource = this.tableSetting;
			this.uiTextBox3.Location = new System.Drawing.Point(72, 32);
			this.uiTextBox3.Name = "uiTextBox3";
			this.uiTextBox3.Size = new System.Drawing.Size(132, 22);
			this.uiTextBox3.TabIndex = 6;
			this.uiTextBox3.Text = "";
			// 
			// uiLabel10
			// 
			this.uiLabel10.Location = new System.Drawing.Point(8, 56);
			this.uiLabel10.Name = "uiLabel10";
			this.uiLabel10.Size = new System.Drawing.Size(60, 23);
			this.uiLabel10.TabIndex = 20;
			this.uiLabel10.Text = "=FaxNo";
			// 
			// uiTextBox6
			// 
			this.uiTextBox6.bindingDataMember = "tel_no";
			this.uiTextBox6.bindingDataSource = this.tableSetting;
			this.uiTextBox6.Location = new System.Drawing.Point(372, 52);
			this.uiTextBox6.Name = "uiTextBox6";
			this.uiTextBox6.Size = new System.Drawing.Size(132, 22);
			this.uiTextBox6.TabIndex = 23;
			this.uiTextBox6.Text = "";
			// 
			// uiLabel11
			// 
			this.uiLabel11.Location = new System.Drawing.Point(308, 52);
			this.uiLabel11.Name = "uiLabel11";
			this.uiLabel11.Size = new System.Drawing.Size(60, 23);
			this.uiLabel11.TabIndex = 22;
			this.uiLabel11.Text = "=PhoneNo";
			// 
			// uiCheckBox1
			// 
			this.uiCheckBox1.bindingDataMember = "load_setting_on_login";
			this.uiCheckBox1.bindingDataSource = this.tableSetting;
			this.uiCheckBox1.dataType = lib.info.DataType.VarChar;
			this.uiCheckBox1.Location = new System.Drawing.Point(268, 4);
			this.uiCheckBox1.Name = "uiCheckBox1";
			this.uiCheckBox1.Size = new System.Drawing.Size(236, 24);
			this.uiCheckBox1.TabIndex = 10;
			this.uiCheckBox1.Text = "=UIViewSystemSetting.LoadDesktopSetting";
			// 
			// uiTextBox4
			// 
			this.uiTextBox4.bindingDataMember = "company_name";
			this.uiTextBox4.bindingDataSource = this.tableSetting;
			this.uiTextBox4.Location = new System.Drawing.Point(116, 28);
			this.uiTextBox4.Name = "uiTextBox4";
			this.uiTextBox4.Size = new System.Drawing.Size(388, 22);
			this.uiTextBox4.TabIndex = 9;
			this.uiTextBox4.Text = "";
			// 
			// uiLabel9
			// 
			this.uiLabel9.Location = new System.Drawing.Point(8, 28);
			this.uiLabel9.Name = "uiLabel9";
			this.uiLabel9.Size = new System.Drawing.Size(104, 23);
			this.uiLabel9.TabIndex = 8;
			this.uiLabel9.Text = "=CompanyName";
			// 
			// uiGroupBox1
			// 
			this.uiGroupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.keyDelete,
																					  this.keySave,
																					  this.keyClear,
																					  this.keyOpen,
																					  this.keyExit,
																					  this.uiLabel7,
																					  this.uiLabel6,
																					  this.uiLabel5,
																					  this.uiLabel4,
																					  this.uiLabel3});
			this.uiGroupBox1.Location = new System.Drawing.Point(8, 156);
			this.uiGroupBox1.Name = "uiGroupBox1";
			this.uiGroupBox1.Size = new System.Drawing.Size(496, 100);
			this.uiGroupBox1.TabIndex = 5;
			this.uiGroupBox1.TabStop = false;
			this.uiGroupBox1.Text = "=UIViewSystemSetting.FunctionKey";
			// 
			// keyDelete
			// 
			this.keyDelete.bindingDataMember = "delete_key_code";
			this.keyDelete.bindingDataSource = this.tableSetting;
			this.keyDelete.KeyText = null;
			this.keyDelete.Location = new System.Drawing.Point(304, 68);
			this.keyDelete.Name = "keyDelete";
			this.keyDelete.Size = new System.Drawing.Size(168, 24);
			this.keyDelete.TabIndex = 4;
			this.keyDelete.Tag = "";
			// 
			// keySave
			// 
			this.keySave.bindingDataMember = "save_key_code";
			this.keySave.bindingDataSource = this.tableSetting;
			this.keySave.KeyText = null;
			this.keySave.Location = new System.Drawing.Point(304, 44);
			this.keySave.Name = "keySave";
			this.keySave.Size = new System.Drawing.Size(168, 24);
			this.keySave.TabIndex = 3;
			this.keySave.Tag = "";
			// 
			// keyClear
			// 
			this.keyClear.bindingDataMember = "clear_key_code";
			this.keyClear.bindingDataSource = this.tableSetting;
			this.keyClear.KeyText = null;
			this.keyClear.Location = new System.Drawing.Point(72, 68);
			this.keyClear.Name = "keyClear";
			this.keyClear.Size = new System.Drawing.Size(168, 24);
			this.keyClear.TabIndex = 2;
			this.keyClear.Tag = "";
			// 
			// keyOpen
			// 
			this.keyOpen.bindingDataMember = "open_key_code";
			this.keyOpen.bindingDataSource = this.tableSetting;
			this.keyOpen.KeyText = null;
			this.keyOpen.Location = new System.Drawing.Point(72, 44);
			this.keyOpen.Name = "keyOpen";
			this.keyOpen.Size = new System.Drawing.Size(168, 24);
			this.keyOpen.TabIndex = 1;
			this.keyOpen.Tag = "";
			// 
			// keyExit
			// 
			this.keyExit.bindingDataMember = "exit_key_code";
			this.keyExit.bindingDataSource = this.tableSetting;
			this.keyExit.KeyText = null;
			this.keyExit.Location = new System.Drawing.Point(72, 20);
			this.keyExit.Name = "keyExit";
			this.keyExit.Size = new System.Drawing.Size(168, 24);
			this.keyExit.TabIndex = 0;
			this.keyExit.Tag = "";
			// 
			// uiLabel7
			// 
			this.uiLabel7.Location = new System.Drawing.Point(16, 20);
			this.uiLabel7.Name = "uiLabel7";
			this.uiLabel7.Size = new System.Drawing.Size(48, 23);
			this.uiLabel7.TabIndex = 4;
			this.uiLabel7.Text = "=Exit";
			// 
			// uiLabel6
			// 
			this.uiLabel6.Location = new System.Drawing.Point(248, 68);
			this.uiLabel6.Name = "uiLabel6";
			this.uiLabel6.Size = new System.Drawing.Size(48, 23);
			this.uiLabel6.TabIndex = 3;
			this.uiLabel6.Text = "=Delete";
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(16, 68);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(48, 23);
			this.uiLabel5.TabIndex = 2;
			this.uiLabel5.Text = "=Clear";
			// 
			// uiLabel4
			// 
			this.uiLabel4.Location = new System.Drawing.Point(16, 44);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(48, 23);
			this.uiLabel4.TabIndex = 1;
			this.uiLabel4.Text = "=Open";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(248, 44);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(48, 24);
			this.uiLabel3.TabIndex = 0;
			this.uiLabel3.Text = "=Save";
			// 
			// UIViewSystemSetting
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl});
			this.Name = "UIViewSystemSetting";
			this.Size = new System.Drawing.Size(536, 304);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.uiGroupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        private void uiControl_DataSetOpenAfter( object sender , UIDataSetControlDataSetEventArgs e)
        {
			cbTodayNews.Focus();
        }

        /// <summary>
        /// Intentionally empty: saves always proceed without validation.
        /// </summary>
        private void uiControl_DataSetSaveBefore( object sender , UIDataSetControlDataSetCancelEventArgs e)
        {
        }

        private void datasetControl_DataSetSaveAfter( object sender , UIDataSetControlDataSetEventArgs e)
        {
            ClientInfo.CurrentDBEngine.removeTableCache("SystemSetting.Get",null);
            ClientInfo.resetSystemSetting();
        }
    }
}
