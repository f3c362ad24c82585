// Stands in for the Janus MultiColumnCombo: a WinForms ComboBox over a list (DataSource,
// DisplayMember, ValueMember) whose Value is the chosen row's value, or the typed text.
using System;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	public class MultiColumnCombo : ComboBox
	{
		ControlStyle controlStyle = new ControlStyle();

		public event EventHandler ValueChanged;

		/// <summary>
		/// DropDown lets only the list's entries be chosen; Combo also takes typed text.
		/// </summary>
		public ComboStyle ComboStyle
		{
			get { return DropDownStyle == ComboBoxStyle.DropDownList ? ComboStyle.DropDown : ComboStyle.Combo; }
			set { DropDownStyle = value == ComboStyle.DropDown ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}

		/// <summary>
		/// The value member of the chosen entry; the text when no entry is chosen; DBNull when empty.
		/// </summary>
		public object Value
		{
			get
			{
				if (SelectedIndex >= 0)
				{
					return ValueMember.Length > 0 ? SelectedValue : SelectedItem;
				}
				return Text.Length > 0 ? (object) Text : DBNull.Value;
			}
			set
			{
				if (value == null || value is DBNull)
				{
					SelectedIndex = -1;
					Text = "";
				}
				else if (DataSource != null && ValueMember.Length > 0)
				{
					SelectedValue = value;
					if (SelectedIndex < 0 && DropDownStyle != ComboBoxStyle.DropDownList)
					{
						Text = value.ToString();
					}
				}
				else
				{
					Text = value.ToString();
				}
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			onValueChanged(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (SelectedIndex < 0)
			{
				onValueChanged(e);
			}
		}

		private void onValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		// Kept as set: the list shows one column, in the ComboBox's own look.

		public ControlStyle ControlStyle
		{
			get { return controlStyle; }
		}

		public GridEXLayout DesignTimeLayout { get; set; }

		public ImageVerticalAlignment ImageVerticalAlignment { get; set; }
	}
}
