// Stands in for the Janus GridEX table: the grid's columns and its sort keys.
using System;
using System.Collections;

namespace Janus.Windows.GridEX
{
	public class GridEXTable
	{
		internal GridEX grid;
		GridEXColumnCollection columns;
		GridEXSortKeyCollection sortKeys;

		public GridEXTable()
		{
			columns = new GridEXColumnCollection(this);
			sortKeys = new GridEXSortKeyCollection(this);
		}

		public GridEXColumnCollection Columns
		{
			get { return columns; }
		}

		public GridEXSortKeyCollection SortKeys
		{
			get { return sortKeys; }
		}
	}

	public class GridEXColumnCollection : IEnumerable
	{
		GridEXTable table;
		ArrayList list = new ArrayList();

		internal GridEXColumnCollection(GridEXTable a_table)
		{
			table = a_table;
		}

		/// <summary>
		/// A new last column whose key, caption and data member are the given name.
		/// </summary>
		internal GridEXColumn add(string a_key)
		{
			GridEXColumn col = new GridEXColumn(table, a_key);
			list.Add(col);
			return col;
		}

		internal int indexOf(GridEXColumn a_col)
		{
			return list.IndexOf(a_col);
		}

		/// <summary>
		/// Puts the column at the index, the columns from there on moving one place back.
		/// </summary>
		internal void move(GridEXColumn a_col, int a_index)
		{
			list.Remove(a_col);
			list.Insert(Math.Min(a_index, list.Count), a_col);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public GridEXColumn this[int a_index]
		{
			get { return (GridEXColumn) list[a_index]; }
		}

		/// <summary>
		/// The column with the key, whatever its case; null when there is none.
		/// </summary>
		public GridEXColumn this[string a_key]
		{
			get
			{
				foreach (GridEXColumn col in list)
				{
					if (String.Compare(col.Key, a_key, true) == 0)
					{
						return col;
					}
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public class GridEXSortKey
	{
		internal GridEXColumn column;
		internal SortOrder order;

		public GridEXSortKey(GridEXColumn a_column, SortOrder a_order)
		{
			column = a_column;
			order = a_order;
		}
	}

	/// <summary>
	/// Each change sorts the grid's rows again by all the keys, first key first.
	/// </summary>
	public class GridEXSortKeyCollection
	{
		GridEXTable table;
		ArrayList list = new ArrayList();

		internal GridEXSortKeyCollection(GridEXTable a_table)
		{
			table = a_table;
		}

		public void Clear()
		{
			list.Clear();
			sort();
		}

		public void Add(GridEXSortKey a_key)
		{
			list.Add(a_key);
			sort();
		}

		private void sort()
		{
			string sort = "";
			foreach (GridEXSortKey key in list)
			{
				sort += (sort.Length > 0 ? ", " : "") + "[" + key.column.DataMember + "]"
					+ (key.order == SortOrder.Descending ? " DESC" : " ASC");
			}
			if (table.grid != null)
			{
				table.grid.sortRows(sort);
			}
		}
	}
}
