// Stands in for the Janus GridEX layout: the screens give it as XML (GridEXLayoutData); a grid reads
// its root table's columns from it, a combo keeps it as it is.
using System;
using System.Collections;
using System.Xml;

namespace Janus.Windows.GridEX
{
	public class GridEXLayout
	{
		public string LayoutString { get; set; }

		/// <summary>
		/// The columns of RootTable/Columns in the order of their Position, with key, caption, data
		/// member, width, selectable, edit type and format. Other settings of the layout are not read.
		/// </summary>
		internal GridEXTable readRootTable()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(LayoutString);
			GridEXTable table = new GridEXTable();
			XmlNode columns = doc.SelectSingleNode("/GridEXLayoutData/RootTable/Columns");
			if (columns == null)
			{
				return table;
			}
			SortedList byPosition = new SortedList();
			foreach (XmlNode node in columns.ChildNodes)
			{
				string position = text(node, "Position");
				byPosition.Add(position == null ? columns.ChildNodes.Count + byPosition.Count : Int32.Parse(position), node);
			}
			foreach (XmlNode node in byPosition.Values)
			{
				GridEXColumn col = table.Columns.add(text(node, "Key"));
				col.Caption = text(node, "Caption");
				col.DataMember = text(node, "DataMember");
				col.FormatString = text(node, "FormatString");
				if (text(node, "Width") != null)
				{
					col.Width = Int32.Parse(text(node, "Width"));
				}
				if (text(node, "Selectable") != null)
				{
					col.Selectable = Boolean.Parse(text(node, "Selectable"));
				}
				if (text(node, "EditType") != null)
				{
					col.EditType = (EditType) Enum.Parse(typeof(EditType), text(node, "EditType"));
				}
			}
			return table;
		}

		private static string text(XmlNode a_node, string a_name)
		{
			XmlNode child = a_node.SelectSingleNode(a_name);
			return child == null ? null : child.InnerText;
		}
	}
}
