using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using lib.info;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A check box whose Value, bound to bindingDataMember of bindingDataSource, is true or false
	/// for a BOOLEAN dataType and "Y" or "N" for the others; a "=" text is a message key.
	/// </summary>
	public class UICheckBox : CheckBox, UIControl
	{
		private string resKey=null;
		private DataTable _bindingDataSource=null;
		private string _bindingDataMember=null;
		private DataType _dataType=DataType.STRING;

		public event EventHandler ValueChanged;

		public UICheckBox()
		{
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				resKey=value!=null && value.StartsWith("=") ? value : null;
				base.Text=ClientLib.getLocalizedString(this, value);
			}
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

		[DefaultValue(DataType.STRING)]
		public DataType dataType
		{
			get { return _dataType; }
			set { _dataType=value; }
		}

		/// <summary>
		/// Checked as the value: true/false or "Y"/"N"; an empty value unchecks.
		/// </summary>
		public object Value
		{
			get
			{
				if (_dataType==DataType.BOOLEAN)
					return Checked;
				return Checked ? "Y" : "N";
			}
			set { Checked=value is bool ? (bool) value : "Y".Equals(value); }
		}

		public virtual void initializeUI()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
			ClientLib.unbindControlDataSource(this, "Value");
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			if (ValueChanged!=null)
				ValueChanged(this, e);
		}
	}
}
