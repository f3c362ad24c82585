using System.Data;
using Janus.Windows.GridEX;
using lib.ui.control;

namespace lib.ui.util
{
	/// <summary>
	/// Helpers that set up the grid (GridEX) for the system's screens.
	/// </summary>
	public class JanusLib
	{
		public static void setColumnsSelectable(UIGrid a_grid, bool a_select)
		{
			foreach (GridEXColumn col in a_grid.RootTable.Columns)
				col.Selectable=a_select;
		}

		/// <summary>
		/// The grid's edit type for a column edit style: text for the columns with a button, none
		/// for the ones only clicked or shown.
		/// </summary>
		public static EditType toEditType(UIGridColumnEditStyle a_style)
		{
			switch (a_style)
			{
				case UIGridColumnEditStyle.NoSelect:
				case UIGridColumnEditStyle.LinkLabel:
				case UIGridColumnEditStyle.Image:
					return EditType.NoEdit;
				case UIGridColumnEditStyle.CheckBox:
					return EditType.CheckBox;
				case UIGridColumnEditStyle.DropDownCombo:
					return EditType.DropDown;
				case UIGridColumnEditStyle.Lookup:
				case UIGridColumnEditStyle.TextBoxButton:
					return EditType.TextBox;
				default:
					return EditType.Default;
			}
		}

		/// <summary>
		/// The drop-down lists the rows of the lookup a_lookup_key.
		/// </summary>
		public static void setLookupLayout(GridEXDropDown a_dropdown, string a_lookup_key, DataTable a_table)
		{
			a_dropdown.DataSource=a_table;
		}

		/// <summary>
		/// The grid shows the rows of the lookup a_lookup_key, a column for each of its columns.
		/// </summary>
		public static void setLookupLayout(UIGrid a_grid, string a_lookup_key, DataTable a_table)
		{
			a_grid.DataSource=a_table;
			a_grid.RetrieveStructure();
		}
	}
}
