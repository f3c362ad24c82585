// Stands in for the Janus GridEX rows: a row of the grid (or of a drop-down's list), its cells, and
// the grid's selected rows.
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	public class GridEXRow
	{
		internal GridEX grid;
		internal int position;
		object item;

		internal GridEXRow(GridEX a_grid, int a_position)
		{
			grid = a_grid;
			position = a_position;
		}

		internal GridEXRow(object a_item)
		{
			item = a_item;
		}

		/// <summary>
		/// The bound list item, a DataRowView for a table; null on the new row before it is edited.
		/// </summary>
		public object DataRow
		{
			get { return grid == null ? item : grid.Rows[position].DataBoundItem; }
		}

		public GridEXCellCollection Cells
		{
			get { return new GridEXCellCollection(this); }
		}

		public void BeginEdit()
		{
			IEditableObject edited = DataRow as IEditableObject;
			if (edited != null)
			{
				edited.BeginEdit();
			}
		}

		/// <summary>
		/// Writes the cell being edited, then ends the edit of the bound item.
		/// </summary>
		public void EndEdit()
		{
			grid.EndEdit();
			IEditableObject edited = DataRow as IEditableObject;
			if (edited != null)
			{
				edited.EndEdit();
			}
		}
	}

	public class GridEXCellCollection
	{
		GridEXRow row;

		internal GridEXCellCollection(GridEXRow a_row)
		{
			row = a_row;
		}

		public GridEXCell this[string a_key]
		{
			get { return new GridEXCell(row, a_key); }
		}
	}

	/// <summary>
	/// A cell by column key. A key that is no column of the grid reaches the bound item's field of
	/// that name.
	/// </summary>
	public class GridEXCell
	{
		GridEXRow row;
		string key;

		internal GridEXCell(GridEXRow a_row, string a_key)
		{
			row = a_row;
			key = a_key;
		}

		public object Value
		{
			get
			{
				DataGridViewCell cell = viewCell();
				return cell != null ? cell.Value : field().GetValue(row.DataRow);
			}
			set
			{
				DataGridViewCell cell = viewCell();
				if (cell != null)
				{
					cell.Value = value;
				}
				else
				{
					field().SetValue(row.DataRow, value);
					row.grid.InvalidateRow(row.position);
				}
			}
		}

		private DataGridViewCell viewCell()
		{
			GridEXColumn col = row.grid.RootTable == null ? null : row.grid.RootTable.Columns[key];
			return col == null ? null : row.grid.Rows[row.position].Cells[col.view.Index];
		}

		private PropertyDescriptor field()
		{
			return TypeDescriptor.GetProperties(row.DataRow).Find(key, true);
		}
	}

	public class GridEXSelectedItem
	{
		GridEXRow row;

		internal GridEXSelectedItem(GridEXRow a_row)
		{
			row = a_row;
		}

		public RowType RowType
		{
			get { return RowType.Record; }
		}

		public GridEXRow GetRow()
		{
			return row;
		}
	}

	/// <summary>
	/// The rows with a selected cell, in grid order; the new row is left out.
	/// </summary>
	public class GridEXSelectedItemCollection : IEnumerable
	{
		GridEX grid;

		internal GridEXSelectedItemCollection(GridEX a_grid)
		{
			grid = a_grid;
		}

		public void Add(int a_position)
		{
			foreach (DataGridViewCell cell in grid.Rows[a_position].Cells)
			{
				if (cell.Visible)
				{
					cell.Selected = true;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList items = new ArrayList();
			foreach (int position in grid.selectedPositions())
			{
				items.Add(new GridEXSelectedItem(new GridEXRow(grid, position)));
			}
			return items.GetEnumerator();
		}
	}
}
