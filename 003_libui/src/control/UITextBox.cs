using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.info;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A text box for a value of dataType: an INT or NUMBER box takes only digits, a leading minus
	/// and, with decimalPlace above 0, a decimal point. Its Value (the text; DBNull when empty) is
	/// bound to bindingDataMember of bindingDataSource; an empty box that has not the focus shows
	/// nullText in grey.
	/// </summary>
	public class UITextBox : TextBox, UIControl
	{
		private DataType _dataType=DataType.STRING;
		private int _decimalPlace=0;
		private DataTable _bindingDataSource=null;
		private string _bindingDataMember=null;
		private string _nullText=null;
		private bool showingNull=false;
		private object oldValue=null;

		public event EventHandler ValueChanged;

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

		/// <summary>
		/// The text shown for an empty value ("=" a message key).
		/// </summary>
		[DefaultValue(null)]
		public string nullText
		{
			get { return _nullText; }
			set { _nullText=value; }
		}

		public object Value
		{
			get { return showingNull || Text.Length==0 ? (object) DBNull.Value : Text; }
			set
			{
				string text=value==null || value is DBNull ? "" : value.ToString();
				showNull(false);
				Text=text;
				showNull(text.Length==0 && !Focused);
				oldValue=Value;
			}
		}

		/// <summary>
		/// Whether the value differs from the one it had when the box was entered or was last set
		/// through Value (by the program or its binding), so only a typed change counts.
		/// </summary>
		public bool isValueModified()
		{
			return !object.Equals(oldValue, Value);
		}

		public virtual void initializeUI()
		{
			ClientLib.unbindControlDataSource(this, "Value");
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}

		private void showNull(bool a_show)
		{
			if (a_show && !Library.isEmpty(_nullText))
			{
				showingNull=true;
				Text=ClientLib.getLocalizedString(this, _nullText);
				ForeColor=SystemColors.GrayText;
			}
			else if (showingNull)
			{
				showingNull=false;
				Text="";
				ForeColor=SystemColors.WindowText;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			showNull(false);
			oldValue=Value;
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			showNull(Text.Length==0);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (ValueChanged!=null)
				ValueChanged(this, e);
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
