// Stands in for the Janus GridEX column: its settings, shown through a DataGridView column of the
// grid (made again when its kind changes: text, link, image or drop-down).
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	public class GridEXColumn
	{
		internal GridEXTable table;
		internal DataGridViewColumn view;
		string key;
		string caption;
		string dataMember;
		string formatString;
		string nullText;
		int width = 100;
		bool visible = true;
		bool selectable = true;
		bool allowSize = true;
		EditType editType = EditType.TextBox;
		ColumnType columnType = ColumnType.Text;
		ButtonStyle buttonStyle = ButtonStyle.NoButton;
		object checkBoxFalseValue = false;
		object checkBoxTrueValue = true;
		GridEXDropDown dropDown;

		internal GridEXColumn(GridEXTable a_table, string a_key)
		{
			table = a_table;
			key = a_key;
			caption = a_key;
			dataMember = a_key;
		}

		private void apply()
		{
			if (table.grid != null)
			{
				table.grid.applyColumn(this);
			}
		}

		public string Key
		{
			get { return key; }
			set { key = value; apply(); }
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; apply(); }
		}

		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; apply(); }
		}

		public string FormatString
		{
			get { return formatString; }
			set { formatString = value; apply(); }
		}

		public string NullText
		{
			get { return nullText; }
			set { nullText = value; apply(); }
		}

		public bool Selectable
		{
			get { return selectable; }
			set { selectable = value; apply(); }
		}

		public bool AllowSize
		{
			get { return allowSize; }
			set { allowSize = value; apply(); }
		}

		public EditType EditType
		{
			get { return editType; }
			set { editType = value; apply(); }
		}

		public ColumnType ColumnType
		{
			get { return columnType; }
			set { columnType = value; apply(); }
		}

		public ButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set { buttonStyle = value; apply(); }
		}

		public object CheckBoxFalseValue
		{
			get { return checkBoxFalseValue; }
			set { checkBoxFalseValue = value; apply(); }
		}

		public object CheckBoxTrueValue
		{
			get { return checkBoxTrueValue; }
			set { checkBoxTrueValue = value; apply(); }
		}

		public GridEXDropDown DropDown
		{
			get { return dropDown; }
			set { dropDown = value; apply(); }
		}

		/// <summary>
		/// Not shown: the grid has no input masks; kept as set.
		/// </summary>
		public string InputMask { get; set; }

		/// <summary>
		/// Not shown: the grid has no totals row; kept as set.
		/// </summary>
		public string TotalFormatString { get; set; }

		/// <summary>
		/// The casing of the text typed into the column's editor.
		/// </summary>
		public CharacterCasing CharacterCasing { get; set; }

		/// <summary>
		/// The value a new row starts with.
		/// </summary>
		public object DefaultValue { get; set; }

		// Width and visibility are read from the shown column, where the user may have changed them.

		public int Width
		{
			get { return view != null ? view.Width : width; }
			set
			{
				width = value;
				if (view != null)
				{
					view.Width = value;
				}
			}
		}

		public bool Visible
		{
			get { return view != null ? view.Visible : visible; }
			set
			{
				visible = value;
				if (view != null)
				{
					view.Visible = value;
				}
			}
		}

		/// <summary>
		/// The column's place among the table's columns, which the grid shows in that order.
		/// </summary>
		public int Position
		{
			get { return table.Columns.indexOf(this); }
			set
			{
				table.Columns.move(this, value);
				if (table.grid != null)
				{
					table.grid.RootTable = table;
				}
			}
		}

		/// <summary>
		/// Keeps the shown column's width and visibility, and lets it go.
		/// </summary>
		internal void detach()
		{
			if (view != null)
			{
				width = view.Width;
				visible = view.Visible;
				view = null;
			}
		}
	}
}
