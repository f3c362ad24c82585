using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using lib.ui.appform;
using lib.ui.events;
using lib.info;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A text box that takes the value field of a row of the lookup lookupKey, picked in the
	/// lookup dialog that F4 or a double-click opens.
	/// </summary>
	public class UILookupTextBox : UITextBox
	{
		private string _lookupKey=null;

		public event LookupValueChangingEventHandler LookupValueChanging;
		public event LookupValueChangedEventHandler LookupValueChanged;

		public UILookupTextBox()
		{
		}

		[DefaultValue(null)]
		public string lookupKey
		{
			get { return _lookupKey; }
			set { _lookupKey=Library.toNonZeroLengthString(value); }
		}

		/// <summary>
		/// Shows the lookup dialog; the row picked in it gives the box its value.
		/// </summary>
		public void showLookup()
		{
			if (_lookupKey==null || ReadOnly)
				return;
			DataRow row=UIViewLookup.showLookup(this, _lookupKey);
			if (row!=null)
			{
				if (LookupValueChanging!=null)
					LookupValueChanging(this, new LookupValueChangingEventArgs(row));
				Value=row[ClientInfo.lookup(_lookupKey)["val_field"].ToString()];
				if (LookupValueChanged!=null)
					LookupValueChanged(this, new LookupValueChangedEventArgs(row));
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData==Keys.F4)
			{
				e.Handled=true;
				showLookup();
			}
			base.OnKeyDown(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			showLookup();
		}
	}
}
