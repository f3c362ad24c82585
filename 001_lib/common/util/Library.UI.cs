using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace lib.util
{
	public partial class Library
	{
		private static ConsoleOut consoleWriter=null;
		private static TextWriter consoleError=null;

		/// <summary>
		/// a_root and every control under it whose Tag is a_tag; a null a_tag takes them all.
		/// </summary>
		public static IList findControlsByTag(Control a_root, string a_tag)
		{
			IList list=new ArrayList();
			addControlsByTag(list, a_root, a_tag);
			return list;
		}

		private static void addControlsByTag(IList a_list, Control a_control, string a_tag)
		{
			if (a_tag==null || a_tag.Equals(a_control.Tag))
				a_list.Add(a_control);
			foreach (Control child in a_control.Controls)
				addControlsByTag(a_list, child, a_tag);
		}

		public static void setControlsVisible(Control a_root, string a_tag, bool a_visible)
		{
			foreach (Control control in findControlsByTag(a_root, a_tag))
				control.Visible=a_visible;
		}

		/// <summary>
		/// Numbers the tab order of a_control's children from top to bottom, then left to right,
		/// and so on inside each of them but those that keep their own order (a UserControl such as
		/// a nested view).
		/// </summary>
		public static void resetControlTabOrder(Control a_control)
		{
			ArrayList children=new ArrayList(a_control.Controls);
			children.Sort(new TabOrderComparer());
			for (int i=0; i<children.Count; i++)
			{
				Control child=(Control)children[i];
				child.TabIndex=i;
				if (!(child is ContainerControl))
					resetControlTabOrder(child);
			}
		}

		private class TabOrderComparer : IComparer
		{
			public int Compare(object a_x, object a_y)
			{
				Control x=(Control)a_x, y=(Control)a_y;
				return x.Top!=y.Top?x.Top.CompareTo(y.Top):x.Left.CompareTo(y.Left);
			}
		}

		/// <summary>
		/// From now on the log also goes to a file of a_dir named a_prefix and the date (and the
		/// time with ConsoleOut.TIME); see ConsoleOut.
		/// </summary>
		public static void logConsole(string a_dir, string a_prefix, int a_flags)
		{
			closeConsoleWriter();
			string stamp=DateTime.Now.ToString((a_flags&ConsoleOut.TIME)!=0?"yyyyMMdd-HHmmss":"yyyyMMdd");
			StreamWriter file=new StreamWriter(Path.Combine(a_dir, a_prefix+stamp+".log"), true, Encoding.UTF8);
			consoleError=Console.Error;
			consoleWriter=new ConsoleOut(consoleError, file, a_flags);
			Console.SetError(TextWriter.Synchronized(consoleWriter));
		}

		public static void closeConsoleWriter()
		{
			if (consoleWriter!=null)
			{
				Console.SetError(consoleError);
				consoleWriter.closeFile();
				consoleWriter=null;
			}
		}

		/// <summary>
		/// The object that XmlSerializer reads from the file; a missing file throws
		/// FileNotFoundException.
		/// </summary>
		public static object readObjectFromXmlFile(string a_path, Type a_type)
		{
			using (FileStream stream=File.OpenRead(a_path))
			{
				return new XmlSerializer(a_type).Deserialize(stream);
			}
		}

		public static void writeXmlFile(string a_path, object a_obj)
		{
			using (StreamWriter writer=new StreamWriter(a_path, false, Encoding.UTF8))
			{
				new XmlSerializer(a_obj.GetType()).Serialize(writer, a_obj);
			}
		}

		/// <summary>
		/// The type of that full name in any assembly loaded; null when there is none.
		/// </summary>
		public static Type getType(string a_class_name)
		{
			if (isEmpty(a_class_name)) return null;
			Type type=Type.GetType(a_class_name);
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (type==null) type=asm.GetType(a_class_name);
			}
			return type;
		}

		/// <summary>
		/// Writes a_table as comma separated values, a line of column names first, in a_encoding,
		/// and closes a_stream; a_columns names the columns to write, all when null.
		/// </summary>
		public static void exportCsv(Stream a_stream, System.Data.DataTable a_table, Encoding a_encoding, string[] a_columns)
		{
			ArrayList columns=new ArrayList();
			foreach (System.Data.DataColumn column in a_table.Columns)
			{
				if (a_columns==null || Array.IndexOf(a_columns, column.ColumnName)>=0)
					columns.Add(column.ColumnName);
			}
			using (StreamWriter writer=new StreamWriter(a_stream, a_encoding))
			{
				writer.WriteLine(csvLine(columns.ToArray()));
				foreach (System.Data.DataRow row in a_table.Rows)
				{
					object[] values=new object[columns.Count];
					for (int i=0; i<values.Length; i++)
						values[i]=row[(string)columns[i]];
					writer.WriteLine(csvLine(values));
				}
			}
		}

		private static string csvLine(object[] a_values)
		{
			string[] texts=new string[a_values.Length];
			for (int i=0; i<a_values.Length; i++)
			{
				string text=Convert.ToString(a_values[i]);
				if (text.IndexOfAny(new char[] {',', '"', '\r', '\n'})>=0)
					text="\""+text.Replace("\"", "\"\"")+"\"";
				texts[i]=text;
			}
			return string.Join(",", texts);
		}

		public static string newGuid()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// A key as the system setting stores it: "Ctrl+", "Alt+" and "Shift+" before the key's
		/// name, such as "Escape" or "Ctrl+F4".
		/// </summary>
		public static string keyCodeToText(Keys a_key)
		{
			StringBuilder sb=new StringBuilder();
			if ((a_key&Keys.Control)!=0) sb.Append("Ctrl+");
			if ((a_key&Keys.Alt)!=0) sb.Append("Alt+");
			if ((a_key&Keys.Shift)!=0) sb.Append("Shift+");
			sb.Append((a_key&Keys.KeyCode).ToString());
			return sb.ToString();
		}
	}
}
