/*
 * Edits a shortcut key held as text. A read-only box shows the current key, and a button opens the
 * shortcut key dialog, whose chosen key is turned into text and stored through KeyText. KeyText is
 * also the property that initializeUI binds, and each set of it raises KeyTextChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.form;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// Shows a shortcut key as text ("F2", "Ctrl+S"); its button asks for a new one in the
	/// shortcut key dialog. KeyText is bound to bindingDataMember of bindingDataSource.
	/// </summary>
	public class UIShortcutKeyEdit : UserControl, UIControl
	{
		private TextBox txtKey=new TextBox();
		private UIButton btnEdit=new UIButton();
		private DataTable _bindingDataSource=null;
		private string _bindingDataMember=null;

		public event EventHandler KeyTextChanged;

		public UIShortcutKeyEdit()
		{
			// Read-only, so the key changes only through the dialog or the binding.
			txtKey.ReadOnly=true;
			txtKey.Dock=DockStyle.Fill;
			btnEdit.Text="...";
			btnEdit.Width=24;
			btnEdit.Dock=DockStyle.Right;
			btnEdit.Click+=new EventHandler(btnEdit_Click);
			// txtKey is added first, so it is docked last and its Fill takes only the width that
			// btnEdit's Right dock leaves.
			Controls.Add(txtKey);
			Controls.Add(btnEdit);
		}

		[DefaultValue(null)]
		public DataTable bindingDataSource
		{
			get { return _bindingDataSource; }
			set { _bindingDataSource=value; }
		}

		[DefaultValue(null)]
		public string bindingDataMember
		{
			get { return _bindingDataMember; }
			set { _bindingDataMember=value; }
		}

		public string KeyText
		{
			get { return txtKey.Text; }
			set
			{
				txtKey.Text=value;
				if (KeyTextChanged!=null)
					KeyTextChanged(this, EventArgs.Empty);
			}
		}

		public virtual void initializeUI()
		{
			// Unbinding first keeps a repeated call from stacking a second KeyText binding.
			ClientLib.unbindControlDataSource(this, "KeyText");
			ClientLib.bindControlDataSource(this, "KeyText", bindingDataSource, bindingDataMember);
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			UIShortcutKeyEditView view=new UIShortcutKeyEditView();
			UIForm.createDialog(view).ShowDialog(ClientLib.findForm(this));
			// Read after ShowDialog returns; Keys.None leaves the text unchanged.
			if (view.shortcutKey!=Keys.None)
				KeyText=Library.keyCodeToText(view.shortcutKey);
		}
	}
}
