// Stands in for the Janus NumericEditBox: a WinForms TextBox that takes only a number and shows it
// with DecimalDigits decimals.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	public class NumericEditBox : TextBox
	{
		int decimalDigits = 2;

		public event EventHandler ValueChanged;

		public NumericEditBox()
		{
			TextAlign = HorizontalAlignment.Right;
		}

		public int DecimalDigits
		{
			get { return decimalDigits; }
			set { decimalDigits = value; }
		}

		/// <summary>
		/// The number typed, a decimal; DBNull when the box is empty or holds no number.
		/// </summary>
		public object Value
		{
			get
			{
				decimal number;
				if (Decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
				{
					return number;
				}
				return DBNull.Value;
			}
			set { Text = value == null || value is DBNull ? "" : Convert.ToDecimal(value).ToString("N" + decimalDigits); }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		/// <summary>
		/// Only digits, the sign, the group separator and, with decimals, the decimal separator go in.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			NumberFormatInfo format = NumberFormatInfo.CurrentInfo;
			string key = e.KeyChar.ToString();
			e.Handled = ! (Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar) || key == format.NegativeSign
				|| key == format.NumberGroupSeparator || (decimalDigits > 0 && key == format.NumberDecimalSeparator));
			base.OnKeyPress(e);
		}

		/// <summary>
		/// The number is shown in its format again when the box is left.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			Value = Value;
			base.OnLeave(e);
		}
	}
}
