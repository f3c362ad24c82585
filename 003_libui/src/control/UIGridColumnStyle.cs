using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using lib.info;
using lib.ui.events;
using lib.ui.form;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// The look and behaviour of the grid column whose key is key, and the handlers of its cell
	/// events; UIGrid applies it in initializeUI and raises its events.
	/// </summary>
	public class UIGridColumnStyle : Component
	{
		private string _key=null;
		private string _headerText=null;
		private DataType _dataType=DataType.STRING;
		private string _formatString=null;
		private int _decimalPlaces=-1;
		private CharacterCasing _characterCasing=CharacterCasing.Normal;
		private object _defaultValue=null;
		private string _nullText=null;
		private UIGridColumnEditStyle _editStyle=UIGridColumnEditStyle.None;
		private string _lookupKey=null;
		private string _lookupCondition=null;
		private bool _valueInLookup=true;
		private string _lookupValueMemberColumnName=null;
		private UITaskAction _buttonTaskAction=null;

		public event UIGridCellEventHandler CellEditing;
		public event UIGridCellEventHandler LinkClicked;
		public event UIGridCellEventHandler CellValueChanged;
		public event UIGridCellEventHandler CellValueUpdated;
		public event UIGridCellEventHandler CellValueValidating;
		public event LookupValueChangedEventHandler LookupValueUpdated;

		public UIGridColumnStyle()
		{
		}

		public UIGridColumnStyle(IContainer a_container)
		{
			a_container.Add(this);
		}

		[DefaultValue(null)]
		public string key
		{
			get { return _key; }
			set { _key=value; }
		}

		/// <summary>
		/// The column's caption, in the current language when it is a "=" key.
		/// </summary>
		[DefaultValue(null)]
		public string headerText
		{
			get { return ClientLib.getLocalizedString(this, _headerText); }
			set { _headerText=value; }
		}

		[DefaultValue(DataType.STRING)]
		public DataType dataType
		{
			get { return _dataType; }
			set { _dataType=value; }
		}

		[DefaultValue(null)]
		public string formatString
		{
			get { return _formatString; }
			set { _formatString=value; }
		}

		/// <summary>
		/// The decimals of a NUMBER column; below 0 the number shows as many as it has.
		/// </summary>
		[DefaultValue(-1)]
		public int decimalPlaces
		{
			get { return _decimalPlaces; }
			set { _decimalPlaces=value; }
		}

		[DefaultValue(CharacterCasing.Normal)]
		public CharacterCasing characterCasing
		{
			get { return _characterCasing; }
			set { _characterCasing=value; }
		}

		[DefaultValue(null)]
		public object defaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue=value; }
		}

		[DefaultValue(null)]
		public string nullText
		{
			get { return _nullText; }
			set { _nullText=value; }
		}

		[DefaultValue(UIGridColumnEditStyle.None)]
		public UIGridColumnEditStyle editStyle
		{
			get { return _editStyle; }
			set { _editStyle=value; }
		}

		/// <summary>
		/// The lookup (lookup_client.xml type_id) of a DropDownCombo or Lookup column.
		/// </summary>
		[DefaultValue(null)]
		public string lookupKey
		{
			get { return _lookupKey; }
			set { _lookupKey=value; }
		}

		/// <summary>
		/// The lookup's condition (for SYS_LOOKUP its sub key).
		/// </summary>
		[DefaultValue(null)]
		public string lookupCondition
		{
			get { return _lookupCondition; }
			set { _lookupCondition=value; }
		}

		/// <summary>
		/// Whether a typed value must be one of the lookup's rows.
		/// </summary>
		[DefaultValue(true)]
		public bool valueInLookup
		{
			get { return _valueInLookup; }
			set { _valueInLookup=value; }
		}

		/// <summary>
		/// The column that takes the value field of the lookup row chosen in this column.
		/// </summary>
		[DefaultValue(null)]
		public string lookupValueMemberColumnName
		{
			get { return _lookupValueMemberColumnName; }
			set { _lookupValueMemberColumnName=value; }
		}

		/// <summary>
		/// The action of the button of a TextBoxButton column.
		/// </summary>
		[DefaultValue(null)]
		public UITaskAction buttonTaskAction
		{
			get { return _buttonTaskAction; }
			set { _buttonTaskAction=value; }
		}

		public void fireCellEditing(UIGridCellEventArgs e)
		{
			if (CellEditing!=null)
				CellEditing(this, e);
		}

		public void fireLinkClicked(UIGridCellEventArgs e)
		{
			if (LinkClicked!=null)
				LinkClicked(this, e);
		}

		public void fireCellValueChanged(UIGridCellEventArgs e)
		{
			if (CellValueChanged!=null)
				CellValueChanged(this, e);
		}

		public void fireCellValueUpdated(UIGridCellEventArgs e)
		{
			if (CellValueUpdated!=null)
				CellValueUpdated(this, e);
		}

		public void fireCellValueValidating(UIGridCellEventArgs e)
		{
			if (CellValueValidating!=null)
				CellValueValidating(this, e);
		}

		public void fireLookupValueUpdated(LookupValueChangedEventArgs e)
		{
			if (LookupValueUpdated!=null)
				LookupValueUpdated(this, e);
		}
	}

	/// <summary>
	/// A grid's column styles.
	/// </summary>
	public class UIGridColumnStyleCollection : CollectionBase
	{
		public int Add(UIGridColumnStyle a_style)
		{
			return List.Add(a_style);
		}

		public void AddRange(UIGridColumnStyle[] a_styles)
		{
			foreach (UIGridColumnStyle style in a_styles)
				Add(style);
		}

		/// <summary>
		/// The styles by their column key, whatever its case; a key without a style gives null.
		/// </summary>
		public IDictionary getAllStyles()
		{
			IDictionary styles=CollectionsUtil.CreateCaseInsensitiveHashtable();
			foreach (UIGridColumnStyle style in List)
			{
				if (style.key!=null)
					styles[style.key]=style;
			}
			return styles;
		}
	}
}
