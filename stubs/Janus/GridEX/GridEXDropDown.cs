// Stands in for the Janus GridEX drop-downs: lists that a grid column shows its values from and
// picks them in.
using System.Collections;
using System.ComponentModel;

namespace Janus.Windows.GridEX
{
	public class GridEXDropDown
	{
		string key;
		internal object selected;

		internal GridEXDropDown(string a_key)
		{
			key = a_key;
		}

		public string Key
		{
			get { return key; }
		}

		/// <summary>
		/// The list of the drop-down, a DataTable for a lookup; set it before a column takes the
		/// drop-down.
		/// </summary>
		public object DataSource { get; set; }

		public string DisplayMember { get; set; }

		public string ValueMember { get; set; }

		/// <summary>
		/// The display member of the list row whose value member is the value; else the value.
		/// </summary>
		internal object displayText(object a_value)
		{
			IListSource source = DataSource as IListSource;
			IList list = source != null ? source.GetList() : (IList) DataSource;
			foreach (object item in list)
			{
				if (object.Equals(valueOf(item), a_value))
				{
					return TypeDescriptor.GetProperties(item)[DisplayMember].GetValue(item);
				}
			}
			return a_value;
		}

		internal object valueOf(object a_item)
		{
			return TypeDescriptor.GetProperties(a_item)[ValueMember].GetValue(a_item);
		}

		/// <summary>
		/// The list row last picked in a cell of a column with this drop-down; null before any.
		/// </summary>
		public GridEXRow GetRow()
		{
			return selected == null ? null : new GridEXRow(selected);
		}
	}

	public class GridEXDropDownCollection
	{
		ArrayList list = new ArrayList();

		public int Count
		{
			get { return list.Count; }
		}

		public GridEXDropDown this[int a_index]
		{
			get { return (GridEXDropDown) list[a_index]; }
		}

		/// <summary>
		/// The drop-down with the key; null when there is none.
		/// </summary>
		public GridEXDropDown this[string a_key]
		{
			get
			{
				foreach (GridEXDropDown dd in list)
				{
					if (dd.Key == a_key)
					{
						return dd;
					}
				}
				return null;
			}
		}

		public GridEXDropDown Add(string a_key)
		{
			GridEXDropDown dd = new GridEXDropDown(a_key);
			list.Add(dd);
			return dd;
		}
	}
}
