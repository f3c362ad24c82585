/*
 * Base user control for the library's views. initializeUI initialises each direct child UIControl,
 * copies UIButton tooltip text into the view's ToolTip and, when autoTabOrder is on, resets tab
 * indexes. Up moves focus to the previous control and Down or Enter to the next, by sending Tab or
 * Shift+Tab keystrokes. Form-level keys reach subclasses through processFormKeyDown and
 * processFormKeyPress, which report exceptions and reset the cursor. The view can also run as a
 * modal dialog, close its hosting form, and commit or cancel the current edit of a bound data
 * source.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// Summary description for UIView.
	/// </summary>
	public class UIView : System.Windows.Forms.UserControl, UIControl
	{
		private bool _autoTabOrder = true;
		/// <summary>
		/// Shared by all child buttons through setToolTip; created with the components container,
		/// so it is disposed along with it.
		/// </summary>
		private ToolTip toolTip;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UIView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		/// <summary>
		/// 如果AutoTabOrder=true，則當初始化UIControl時會自動依各UIControl的
		/// 左上方座標，重置tabOrder。
		/// </summary>
		[DefaultValue(true)]
		public bool autoTabOrder
		{
			set
			{
				this._autoTabOrder = value;
			}

			get
			{
				return this._autoTabOrder;
			}
		}

		/// <summary>
		/// Empty hook for subclasses.
		/// </summary>
		public virtual void initializeUIForm()
		{
		}

		/// <summary>
		/// Covers direct children only; nested controls are reached when each child UIControl runs
		/// its own initializeUI.
		/// </summary>
		public virtual void initializeUI()
		{
			foreach (Control ctrl in this.Controls)
			{
                UIControl ui = ctrl as UIControl;

				if (ui != null)
				{
					ui.initializeUI();

					UIButton btn = ui as UIButton;

					if (btn != null)
					{
						if (!Library.isEmpty(btn.toolTipText))
						{
							this.setToolTip(btn, btn.toolTipText);
						}
					}
				}
			}

			// Tab order is reset after the children are initialised, so controls those calls add
			// are included.
			if (this.autoTabOrder)
			{
				Library.resetControlTabOrder(this);
			}
		}

		public void setToolTip(Control a_control, string a_text)
		{
			this.toolTip.SetToolTip(a_control, a_text);
		}

		void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		#region FormKeyDown &FormKeyPree Event
		private System.Windows.Forms.KeyEventHandler formKeyDownHandler;

		public event System.Windows.Forms.KeyEventHandler FormKeyDown
		{
			add
			{
				this.formKeyDownHandler += value;
			}

			remove
			{
				this.formKeyDownHandler -= value;
			}
		}

		private System.Windows.Forms.KeyPressEventHandler formKeyPressHandler;

		public event System.Windows.Forms.KeyPressEventHandler FormKeyPress
		{
			add
			{
				this.formKeyPressHandler += value;
			}

			remove
			{
				this.formKeyPressHandler -= value;
			}

		}
		#endregion

		/// <summary>
		/// Entry point for key-down events forwarded from the hosting form. Exceptions go to
		/// ClientLib.errHandle and are not rethrown, and the cursor is reset, because handlers set
		/// it to WaitCursor.
		/// </summary>
		public void processFormKeyDown(Object sender, KeyEventArgs e)
		{
			try
			{
				this.onFormKeyDown(e);
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public void processFormKeyPress(Object sender, KeyPressEventArgs e)
		{
			try
			{
				this.onFormKeyPress(e);
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Skips the handlers once an earlier stage has marked the key handled; overrides rely on
		/// this when they call base first.
		/// </summary>
		protected virtual void onFormKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (!e.Handled &&
				this.formKeyDownHandler != null)
			{
				this.formKeyDownHandler(this, e);
			}
		}

		protected virtual void onFormKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			if (!e.Handled &&
				this.formKeyPressHandler != null)
			{
				this.formKeyPressHandler(this, e);
			}
		}

		/// <summary>
		/// Uses the form found by ClientLib.findForm(this) as the dialog owner.
		/// </summary>
		public DialogResult ShowDialog()
		{
			return this.ShowDialog(ClientLib.findForm(this));
		}

		public DialogResult ShowDialog(IWin32Window a_window)
		{
			// A view already inside a form shows that form; otherwise UIForm.createDialog supplies
			// one.
			Form form = this.FindForm();

			if (form == null)
			{
				form = lib.ui.form.UIForm.createDialog(this);
			}

			return form.ShowDialog(a_window);
		}

		/// <summary>
		/// 覆寫 Control的IsInputKey，當遇到向上與向下鍵時，亦會接收到KeyUp與KeyDown Event。
		/// </summary>
		protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			// Returning false keeps Up and Down from being treated as input keys, so they reach
			// ProcessDialogKey, where they move focus.
			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
					return false;
				default:
					return base.IsInputKey(keyData);
			}
		}

		/// <summary>
		/// 取得UIControl所屬的DataRow，可取得UIControl的近業中資料。
		/// </summary>
		public DataRow currentEditingRow(System.ComponentModel.IListSource a_datasource)
		{
			// The CurrencyManager for the source gives the current item. The result is null when
			// the list is empty or the current item is not a DataRowView.
			if (this.BindingContext[a_datasource].Count > 0)
			{
				DataRowView drv = this.BindingContext[a_datasource].Current as DataRowView;

				if (drv != null)
				{
					return drv.Row;
				}

				return null;
			}

			return null;
		}

		public void endCurrentEdit(System.ComponentModel.IListSource a_datasource)
		{
			// The DataRowView edit is ended first, then the CurrencyManager's, which pushes values
			// from bound controls into the row.
			if (this.BindingContext[a_datasource].Count > 0)
			{
				DataRowView drv = this.BindingContext[a_datasource].Current as DataRowView;

				if (drv != null)
				{
					drv.EndEdit();
				}
			}

			this.BindingContext[a_datasource].EndCurrentEdit();
		}

		public void cancelCurrentEdit(System.ComponentModel.IListSource a_datasource)
		{
			if (this.BindingContext[a_datasource].Count > 0)
			{
				DataRowView drv = this.BindingContext[a_datasource].Current as DataRowView;

				if (drv != null)
				{
					drv.CancelEdit();
				}
			}

			// Same order as endCurrentEdit, discarding instead of committing.
			this.BindingContext[a_datasource].CancelCurrentEdit();
		}

		/// <summary>
		/// Virtual, so subclasses can choose which keys move focus; ProcessDialogKey asks these two
		/// methods first.
		/// </summary>
		public virtual bool isFocusPreviousKey(Keys keyData)
		{
			return keyData == Keys.Up;
		}

		public virtual bool isFocusNextKey(Keys keyData)
		{
			return keyData == Keys.Down || keyData == Keys.Enter;
		}

		/// <summary>
		/// 覆寫 Control的ProcessDialogKey。<br>
		/// keydown event ->IsInputKey->KeyPress Event->ProcessDialogKey->觸發keyup事件
		/// </summary>
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			// Shift+Tab goes to the previous control and Tab to the next; both paths return true,
			// meaning the key was handled.
			if (this.isFocusPreviousKey(keyData))
			{
				SendKeys.Send("+{TAB}");
			}
			else if (this.isFocusNextKey(keyData))
			{
				SendKeys.Send("{TAB}");
			}
			else
			{
				switch (keyData)
				{
					case Keys.Left:
					case Keys.Up:
					case Keys.Right:
					case Keys.Down:
						// Arrow keys that are not focus keys are not handled here; Up and Down
						// reach this case only when an override of the focus-key methods stops
						// matching them.
						return false;
					default:
						return base.ProcessDialogKey(keyData);
				}
			}

			return true;
		}

		/// <summary>
		/// 呼叫 Control.ProcessDialogKey
		/// </summary>
		public bool callProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Disposes the hosting form when there is one, otherwise only this control.
		/// </summary>
		public void closeForm()
		{
			if (this.FindForm() != null)
			{
				this.FindForm().Dispose();
			}
			else
			{
				this.Dispose();
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			// 
			// UIView
			// 
			this.Name = "UIView";
			this.Tag = "";
		}
		#endregion
	}

}
