/*
 * A view that captures a single key combination. On KeyDown it stores the full KeyData, which
 * includes modifiers, in shortcutKey. On the following KeyUp it sets the hosting form's
 * DialogResult to OK and disposes that form, so the caller reads shortcutKey once the dialog
 * returns. SendKeys.Flush runs at construction and again on Load, so queued messages are processed
 * before capture starts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;
using lib.client;
using lib.info;
using lib.ui.control;

namespace lib.ui.form
{
	/// <summary>
	/// UIShortcutKeyEditView 允許設定快速鍵
	/// 通常用於 FunctionCenter 之任務快速鍵設定
	/// </summary>
	public class UIShortcutKeyEditView : UIView
	{
		private UILabel uiLabel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Keeps Keys.None until a key goes down. Ctrl+S is stored as Keys.Control | Keys.S.
		/// </summary>
		public Keys shortcutKey = Keys.None;


		public UIShortcutKeyEditView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SendKeys.Flush();
		}


		/// <summary>
		/// Clean up any resources being used.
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



        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.SuspendLayout();
            // 
            // uiLabel1
            // 
            this.uiLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(408, 104);
            this.uiLabel1.TabIndex = 0;
            this.uiLabel1.Text = "=UIShortcutKeyEditView.InputShortcut";
            this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UIShortcutKeyEditView
            // 
            this.Controls.Add(this.uiLabel1);
            this.Name = "UIShortcutKeyEditView";
            this.Size = new System.Drawing.Size(408, 104);
            this.Load += new System.EventHandler(this.UIShortcutKeyEditView_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.UIShortcutKeyEditView_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UIShortcutKeyEditView_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion


		/// <summary>
		/// Any key release ends capture, even a lone modifier. Pressing and releasing Ctrl stores
		/// Keys.ControlKey | Keys.Control.
		/// </summary>
		private void UIShortcutKeyEditView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			disposeForm(this);
		}

		private void UIShortcutKeyEditView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			shortcutKey = e.KeyData;
		}


		private void disposeForm(object a_control)
		{
			// DialogResult is set before Dispose so the caller sees OK.
			FindForm().DialogResult = System.Windows.Forms.DialogResult.OK;
			FindForm().Dispose();
		}

		private void UIShortcutKeyEditView_Load(object sender, System.EventArgs e)
		{
			SendKeys.Flush();
		}


		/// <summary>
		/// debug message
		/// </summary>
		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
	}
}
