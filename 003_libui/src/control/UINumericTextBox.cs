using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A number box whose Value is bound to bindingDataMember of bindingDataSource; with
	/// enableFastThousandInput, K after a number multiplies it by a thousand and M by a million.
	/// </summary>
	public class UINumericTextBox : NumericEditBox, UIControl
	{
		private DataTable _bindingDataSource=null;
		private string _bindingDataMember=null;
		private bool _enableFastThousandInput=false;

		public UINumericTextBox()
		{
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

		[DefaultValue(false)]
		public bool enableFastThousandInput
		{
			get { return _enableFastThousandInput; }
			set { _enableFastThousandInput=value; }
		}

		public virtual void initializeUI()
		{
			ClientLib.unbindControlDataSource(this, "Value");
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}

		/// <summary>
		/// Validating is where the binding writes the number back into the row; a number the row
		/// already holds is not written, as a DataRow takes even the same value as a change.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			Binding binding=DataBindings["Value"];
			object held=binding==null || binding.BindingManagerBase.Position<0 ? null
				: ((DataRowView) binding.BindingManagerBase.Current)[binding.BindingMemberInfo.BindingField];
			bool same=held!=null && object.Equals(held is DBNull ? held : Convert.ToDecimal(held), Value);
			if (same) binding.DataSourceUpdateMode=DataSourceUpdateMode.Never;
			base.OnValidating(e);
			if (same) binding.DataSourceUpdateMode=DataSourceUpdateMode.OnValidation;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char key=Char.ToUpper(e.KeyChar);
			if (_enableFastThousandInput && (key=='K' || key=='M') && !(Value is DBNull))
			{
				Value=(decimal) Value*(key=='K' ? 1000m : 1000000m);
				SelectionStart=Text.Length;
				e.Handled=true;
				return;
			}
			base.OnKeyPress(e);
		}
	}
}
