// Stand-in for the viewer toolbar of ActiveReports (DataDynamics.ActiveReports.Toolbar): a
// WinForms ToolStrip whose tools are buttons with a numeric Id; a click on any tool is reported
// to the viewer, which raises ToolClick.
using System;
using System.Collections;
using System.Windows.Forms;

namespace DataDynamics.ActiveReports.Toolbar
{
	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class ToolClickEventArgs : EventArgs
	{
		private Tool tool;

		public ToolClickEventArgs(Tool a_tool)
		{
			tool = a_tool;
		}

		public Tool Tool
		{
			get { return tool; }
		}
	}

	public enum ButtonStyle
	{
		ToolbarButton
	}

	public class Tool
	{
		/// the toolbar item that shows this tool; its Tag leads back to the tool
		internal ToolStripButton item = new ToolStripButton();
		private int id;

		internal Tool()
		{
			item.Tag = this;
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Caption
		{
			get { return item.Text; }
			set { item.Text = value; }
		}

		public string ToolTip
		{
			get { return item.ToolTipText; }
			set { item.ToolTipText = value; }
		}

		public bool Visible
		{
			get { return item.Available; }
			set { item.Available = value; }
		}
	}

	public class Button : Tool
	{
		private ButtonStyle buttonStyle;

		public Button()
		{
		}

		/// an index into the toolbar's Images
		public int ImageIndex
		{
			get { return item.ImageIndex; }
			set { item.ImageIndex = value; }
		}

		public ButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set { buttonStyle = value; }
		}
	}

	public class ToolEnumerator
	{
		private IEnumerator tools;

		internal ToolEnumerator(IList a_tools)
		{
			tools = a_tools.GetEnumerator();
		}

		public bool MoveNext()
		{
			return tools.MoveNext();
		}

		public Tool Current
		{
			get { return (Tool)tools.Current; }
		}
	}

	public class ToolsCollection
	{
		private IList tools = new ArrayList();
		private Toolbar toolbar;

		internal ToolsCollection(Toolbar a_toolbar)
		{
			toolbar = a_toolbar;
		}

		public void Add(Tool a_tool)
		{
			tools.Add(a_tool);
			toolbar.Items.Add(a_tool.item);
			a_tool.item.Click += new EventHandler(toolbar.item_Click);
		}

		public ToolEnumerator GetEnumerator()
		{
			return new ToolEnumerator(tools);
		}
	}

	public class Toolbar : ToolStrip
	{
		private ImageList images = new ImageList();
		private ToolsCollection tools;

		/// raised when a tool is clicked
		internal event ToolClickEventHandler toolClicked;

		public Toolbar()
		{
			ImageList = images;
			tools = new ToolsCollection(this);
		}

		public ImageList Images
		{
			get { return images; }
		}

		public ToolsCollection Tools
		{
			get { return tools; }
		}

		internal void item_Click(object sender, EventArgs e)
		{
			if (toolClicked != null) {
				toolClicked(this, new ToolClickEventArgs((Tool)((ToolStripItem)sender).Tag));
			}
		}
	}
}
