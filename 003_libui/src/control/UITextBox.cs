using System.ComponentModel;
using System.Windows.Forms;
using lib.info;

namespace lib.ui.control
{
	/// <summary>
	/// A text box for a value of dataType: an INT or NUMBER box takes only digits, a leading minus
	/// and, with decimalPlace above 0, a decimal point.
	/// </summary>
	public class UITextBox : TextBox, UIControl
	{
		private DataType _dataType=DataType.STRING;
		private int _decimalPlace=0;

		public UITextBox()
		{
		}

		[DefaultValue(DataType.STRING)]
		public DataType dataType
		{
			get { return _dataType; }
			set { _dataType=value; }
		}

		[DefaultValue(0)]
		public int decimalPlace
		{
			get { return _decimalPlace; }
			set { _decimalPlace=value; }
		}

		public virtual void initializeUI()
		{
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if ((_dataType==DataType.INT || _dataType==DataType.NUMBER) && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
				&& e.KeyChar!='-' && !(e.KeyChar=='.' && _decimalPlace>0))
			{
				e.Handled=true;
			}
			base.OnKeyPress(e);
		}
	}
}
