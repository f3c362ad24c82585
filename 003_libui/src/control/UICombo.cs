using System.ComponentModel;
using System.Data;
using Janus.Windows.GridEX.EditControls;
using lib.data;
using lib.info;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A combo that lists the rows of the lookup lookupKey (its display and value fields) and
	/// binds its Value to bindingDataMember of bindingDataSource; with valueInList a typed text
	/// must be one of the list's entries.
	/// </summary>
	public class UICombo : MultiColumnCombo, UIControl
	{
		private DataTable _bindingDataSource=null;
		private string _bindingDataMember=null;
		private string _lookupKey=null;
		private string _lookupCondition=null;
		private bool _valueInList=true;

		public UICombo()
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

		[DefaultValue(null)]
		public string lookupKey
		{
			get { return _lookupKey; }
			set { _lookupKey=Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(null)]
		public string lookupCondition
		{
			get { return _lookupCondition; }
			set { _lookupCondition=Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(true)]
		public bool valueInList
		{
			get { return _valueInList; }
			set { _valueInList=value; }
		}

		/// <summary>
		/// The list is filled before Value is bound, so that the bound value finds its entry.
		/// </summary>
		public virtual void initializeUI()
		{
			initLookup(lookupKey, null);
			ClientLib.unbindControlDataSource(this, "Value");
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}

		/// <summary>
		/// Lists a_table, or else the lookup's rows under lookupCondition, showing the lookup's
		/// display field and keeping its value field; a null key leaves the list as it is.
		/// </summary>
		public void initLookup(string a_lookup_key, DataTable a_table)
		{
			if (a_lookup_key!=null)
			{
				DataRow lookup=ClientInfo.lookup(a_lookup_key);
				DataTable table=a_table;
				if (table==null)
					table=ClientInfo.lookupTable(a_lookup_key, null, Library.lookupCondSqlParameterRow(lookupCondition));
				DisplayMember=lookup["disp_field"].ToString();
				ValueMember=lookup["val_field"].ToString();
				DataSource=table;
			}
		}

		/// <summary>
		/// A typed text that is no entry of the list keeps the focus here when valueInList.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if (_valueInList && DataSource!=null && Text.Length>0 && SelectedIndex<0)
			{
				int index=FindStringExact(Text);
				if (index<0)
					e.Cancel=true;
				else
					SelectedIndex=index;
			}
			base.OnValidating(e);
		}
	}
}
