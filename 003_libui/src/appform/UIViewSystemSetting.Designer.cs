using lib.ui.control;

namespace lib.ui.appform
{
    partial class UIViewSystemSetting
    {
        private lib.ui.control.UILabel uiLabel1;
        private lib.ui.control.UILabel uiLabel2;
        private lib.ui.control.UITextBox uiTextBox1;
        private lib.ui.control.UITextBox uiTextBox2;
        private System.Windows.Forms.TabPage tabPage1;
        private lib.ui.control.UIGroupBox uiGroupBox1;
        private lib.ui.control.UILabel uiLabel3;
        private lib.ui.control.UILabel uiLabel4;
        private lib.ui.control.UILabel uiLabel5;
        private lib.ui.control.UILabel uiLabel6;
        private lib.ui.control.UILabel uiLabel7;
        private lib.ui.control.UIShortcutKeyEdit keyDelete;
        private lib.ui.control.UIShortcutKeyEdit keySave;
        private lib.ui.control.UIShortcutKeyEdit keyClear;
        private lib.ui.control.UIShortcutKeyEdit keyOpen;
        private lib.ui.control.UIShortcutKeyEdit keyExit;
        private System.Data.DataTable tableSetting;
        private lib.ui.control.UILabel uiLabel8;
        private lib.ui.control.UITextBox uiTextBox3;
        private lib.ui.control.UITextBox uiTextBox4;
        private lib.ui.control.UILabel uiLabel9;
        private lib.ui.control.UICheckBox cbTodayNews;
        private lib.ui.control.UICheckBox uiCheckBox1;
        protected lib.ui.control.UITabControl tabControl;
        private lib.ui.control.UITextBox uiTextBox5;
        private lib.ui.control.UILabel uiLabel10;
        private lib.ui.control.UITextBox uiTextBox6;
        private lib.ui.control.UILabel uiLabel11;
        private System.Windows.Forms.Panel panel1;
		private UILabel uiLabel12;
		private UITextBox uiTextBox7;		
    }
}
