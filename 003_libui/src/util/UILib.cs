using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;

namespace lib.ui.util
{
	/// <summary>
	/// Helpers of the system's screens.
	/// </summary>
	public class UILib
	{
		/// <summary>
		/// Adds the rows of a function table under a_root as menu items, in table order: a folder
		/// row (its own folder_code, no func_code) becomes an item that holds the rows whose
		/// parent_code names it, a function row an item whose id is its func_code; the text is
		/// the row's name ("-" a separator). Rows of no known folder go under a_root.
		/// </summary>
		public static void constructFunctionHierachy(DataTable a_functions, UIMenuItem a_root)
		{
			IDictionary folders=new Hashtable();
			IList items=new ArrayList();
			foreach (DataRow row in a_functions.Rows)
			{
				UIMenuItem item=new UIMenuItem();
				item.id=row["func_code"].ToString();
				item.Text=row["name"].ToString();
				items.Add(item);
				if (!Library.isEmpty(row["folder_code"]))
					folders[row["folder_code"].ToString()]=item;
			}
			for (int i=0; i<items.Count; i++)
			{
				UIMenuItem parent=folders[a_functions.Rows[i]["parent_code"].ToString()] as UIMenuItem;
				(parent==null?a_root:parent).MenuItems.Add((UIMenuItem)items[i]);
			}
		}

		/// <summary>
		/// The same for a tree: the rows become UITreeNodes under a_root, folders holding their
		/// functions.
		/// </summary>
		public static void constructFunctionHierachy(DataTable a_functions, UITreeNode a_root)
		{
			IDictionary folders=new Hashtable();
			IList nodes=new ArrayList();
			foreach (DataRow row in a_functions.Rows)
			{
				UITreeNode node=new UITreeNode();
				node.id=row["func_code"].ToString();
				node.Text=row["name"].ToString();
				nodes.Add(node);
				if (!Library.isEmpty(row["folder_code"]))
					folders[row["folder_code"].ToString()]=node;
			}
			for (int i=0; i<nodes.Count; i++)
			{
				UITreeNode parent=folders[a_functions.Rows[i]["parent_code"].ToString()] as UITreeNode;
				(parent==null?a_root:parent).Nodes.Add((UITreeNode)nodes[i]);
			}
		}

		/// <summary>
		/// Makes a_client, just added to a_form's controls in place of another, the MDI area that
		/// a_form's MDI children go to. .NET's Form takes the MdiClient added to its controls;
		/// Mono's keeps the one it made unless it is set here.
		/// </summary>
		public static void setMdiClient(Form a_form, MdiClient a_client)
		{
			FieldInfo field=typeof(Form).GetField("mdi_container", BindingFlags.NonPublic|BindingFlags.Instance);
			if (field!=null)
				field.SetValue(a_form, a_client);
		}

		public static bool isDisposedView(UIView a_view)
		{
			return a_view==null || a_view.IsDisposed || a_view.Disposing;
		}

		/// <summary>
		/// Shows a_msg until the user presses OK or a_seconds have passed.
		/// </summary>
		public static void showAutoClosesMessage(IWin32Window a_owner, string a_msg, int a_seconds)
		{
			Form form=new Form();
			form.FormBorderStyle=FormBorderStyle.FixedDialog;
			form.StartPosition=FormStartPosition.CenterScreen;
			form.ControlBox=false;
			form.ClientSize=new Size(360, 120);
			Label label=new Label();
			label.Text=a_msg;
			label.TextAlign=ContentAlignment.MiddleCenter;
			label.SetBounds(8, 8, 344, 72);
			UIButton button=new UIButton();
			button.Text="=Btn.OK";
			button.DialogResult=DialogResult.OK;
			button.SetBounds(142, 86, 76, 26);
			form.Controls.Add(label);
			form.Controls.Add(button);
			form.AcceptButton=button;
			Timer timer=new Timer();
			timer.Interval=a_seconds*1000;
			timer.Tick+=delegate { form.Close(); };
			timer.Start();
			form.ShowDialog(a_owner);
			timer.Dispose();
			form.Dispose();
		}
	}
}
