using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;

using lib.data;
using lib.exception;

namespace lib.util
{
	/// <summary>
	/// Helpers shared by the client and the server: messages, logging, conversions and data tables.
	/// The other parts of this class are in the Library.*.cs files beside this one.
	/// </summary>
	public partial class Library
	{
		public const string LANG_ENG="eng";

		private static Hashtable messages=null;
		private static object messageLock=new object();

		/// <summary>
		/// The texts embedded as lib.util.messages.xml: each msg element has a key and one
		/// attribute per language (eng, big5, gb).
		/// </summary>
		private static Hashtable getMessages()
		{
			lock (messageLock)
			{
				if (messages==null)
				{
					Hashtable tbl=new Hashtable();
					Stream stream=typeof(Library).Assembly.GetManifestResourceStream("lib.util.messages.xml");
					System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
					doc.Load(stream);
					stream.Close();
					foreach (System.Xml.XmlElement element in doc.DocumentElement.SelectNodes("msg"))
					{
						Hashtable texts=new Hashtable();
						foreach (System.Xml.XmlAttribute attr in element.Attributes)
						{
							texts[attr.Name]=attr.Value;
						}
						tbl[element.GetAttribute("key")]=texts;
					}
					messages=tbl;
				}
				return messages;
			}
		}

		/// <summary>
		/// The text of a_key in a_lang with {0}, {1} ... filled from a_param. A key that has no
		/// text in that language falls back to English, and an unknown key shows as itself.
		/// </summary>
		public static string msg(string a_lang, string a_key, params string[] a_param)
		{
			if (a_key==null) return null;
			Hashtable texts=(Hashtable)getMessages()[a_key];
			string text=a_key;
			if (texts!=null)
			{
				if (!isEmpty(texts[a_lang]))
					text=(string)texts[a_lang];
				else if (!isEmpty(texts[LANG_ENG]))
					text=(string)texts[LANG_ENG];
			}
			if (a_param!=null && a_param.Length>0)
			{
				// A parameter may itself be an "=Key" text, shown in the same language.
				string[] param=new string[a_param.Length];
				for (int i=0; i<a_param.Length; i++)
					param[i]=getLocalizedString(a_lang, a_param[i]);
				try
				{
					text=string.Format(text, param);
				}
				catch (FormatException)
				{
					text=text+" "+string.Join(", ", param);
				}
			}
			return text;
		}

		/// <summary>
		/// A site's own texts (getClientCustomization) take the place of the embedded ones.
		/// </summary>
		public static void addMsgResItem(lib.info.MsgResItem a_item)
		{
			Hashtable texts=new Hashtable();
			texts["eng"]=a_item.eng;
			texts["big5"]=a_item.big5;
			texts["gb"]=a_item.gb;
			lock (messageLock)
			{
				getMessages()[a_item.key]=texts;
			}
		}

		/// <summary>
		/// A text starting with "=" is a message key and is shown in a_lang; any other text is
		/// returned as it is.
		/// </summary>
		public static string getLocalizedString(string a_lang, string a_text)
		{
			if (a_text!=null && a_text.StartsWith("="))
				return msg(a_lang, a_text.Substring(1));
			return a_text;
		}

		/// <summary>
		/// An AppException carries a message key and its parameters; other exceptions show their
		/// own message.
		/// </summary>
		public static string getLocalizedExceptionMessage(string a_lang, Exception a_ex)
		{
			if (a_ex==null) return "";
			if (a_ex is TargetInvocationException && a_ex.InnerException!=null)
				return getLocalizedExceptionMessage(a_lang, a_ex.InnerException);
			if (a_ex is AppException)
			{
				AppException appEx=(AppException)a_ex;
				return msg(a_lang, appEx.getReskey(), appEx.getParameters());
			}
			return msg(a_lang, a_ex.Message);
		}

		//logging
		public static void errHandle(object a_sender, Exception a_ex)
		{
			writeLog("ERROR", a_sender, a_ex==null?"":a_ex.ToString(), null);
		}

		public static void debugOut(object a_sender, object a_msg, params object[] a_param)
		{
			writeLog("DEBUG", a_sender, a_msg, a_param);
		}

		public static void logMessage(object a_sender, string a_fmt, params object[] a_param)
		{
			writeLog("INFO", a_sender, a_fmt, a_param);
		}

		public static void showInstalledCLR()
		{
			logMessage("Library", "Runtime {0} at {1}", Environment.Version, System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory());
		}

		public static void showAssemblyInfo(string a_sender)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				logMessage(a_sender, "Assembly {0}", asm.FullName);
			}
		}

		private static void writeLog(string a_level, object a_sender, object a_msg, object[] a_param)
		{
			string text=a_msg==null?"":a_msg.ToString();
			if (a_param!=null && a_param.Length>0)
			{
				try
				{
					text=string.Format(text, a_param);
				}
				catch (FormatException)
				{
					text=text+" "+string.Join(", ", Array.ConvertAll(a_param, new Converter<object, string>(Convert.ToString)));
				}
			}
			string sender=a_sender==null?"":(a_sender is string?(string)a_sender:a_sender.GetType().Name);
			Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}", DateTime.Now, a_level, sender, text);
		}

		//values
		public static bool isEmpty(object a_value)
		{
			return a_value==null || a_value==DBNull.Value || a_value.ToString().Trim().Length==0;
		}

		public static int toInt(object a_value)
		{
			if (isEmpty(a_value)) return 0;
			return Convert.ToInt32(Convert.ToDecimal(a_value));
		}

		public static decimal toDecimal(object a_value)
		{
			if (isEmpty(a_value)) return 0;
			return Convert.ToDecimal(a_value);
		}

		public static string toNonZeroLengthString(string a_value)
		{
			return isEmpty(a_value)?null:a_value;
		}

		//data tables
		public static void setDataRowNumericFieldZero(DataRow a_row)
		{
			foreach (DataColumn column in a_row.Table.Columns)
			{
				Type type=column.DataType;
				if (type==typeof(decimal) || type==typeof(int) || type==typeof(long) || type==typeof(short) || type==typeof(double) || type==typeof(float) || type==typeof(byte))
				{
					a_row[column]=Convert.ChangeType(0, type);
				}
			}
		}

		public static void displayAllColumnNames(object a_datasource)
		{
			DataTable tbl=a_datasource as DataTable;
			if (a_datasource is DataView) tbl=((DataView)a_datasource).Table;
			if (a_datasource is DataSet)
			{
				foreach (DataTable t in ((DataSet)a_datasource).Tables)
					displayAllColumnNames(t);
				return;
			}
			if (tbl==null) return;
			foreach (DataColumn column in tbl.Columns)
			{
				debugOut("Library", "{0}.{1} ({2})", tbl.TableName, column.ColumnName, column.DataType.Name);
			}
		}

		/// <summary>
		/// The condition of a SYS_LOOKUP sub key: the server keeps only the rows of that sub_key.
		/// An empty sub key gives null, no condition.
		/// </summary>
		public static SqlParameterRow lookupCondSqlParameterRow(string a_sub_key)
		{
			if (isEmpty(a_sub_key)) return null;
			SqlParameterRow row=new SqlParameterRow();
			row.addSqlReplaceParameter("sub_key", a_sub_key);
			return row;
		}

		/// <summary>
		/// SYS_LOOKUP rows carry their description in each language (columns eng, big5, gb); the
		/// description column gets the one of a_lang.
		/// </summary>
		public static void processSysLookupTable(string a_lang, DataTable a_tbl)
		{
			if (a_tbl==null || !a_tbl.Columns.Contains("description") || a_lang==null || !a_tbl.Columns.Contains(a_lang))
				return;
			foreach (DataRow row in a_tbl.Rows)
			{
				if (!isEmpty(row[a_lang]))
					row["description"]=row[a_lang];
			}
			a_tbl.AcceptChanges();
		}

		/// <summary>
		/// The rows of a_tbl by the value of a_key_col; a later row of the same key wins.
		/// </summary>
		public static IDictionary getFileSetting(DataTable a_tbl, string a_key_col)
		{
			IDictionary dic=new Hashtable();
			foreach (DataRow row in a_tbl.Rows)
			{
				dic[row[a_key_col].ToString()]=row;
			}
			return dic;
		}

		/// <summary>
		/// The rows of a_tbl grouped by the value of a_key_col, each group an IList of DataRow in
		/// table order.
		/// </summary>
		public static IDictionary getFileSettingList(DataTable a_tbl, string a_key_col)
		{
			IDictionary dic=new Hashtable();
			foreach (DataRow row in a_tbl.Rows)
			{
				string key=row[a_key_col].ToString();
				IList list=(IList)dic[key];
				if (list==null)
				{
					list=new ArrayList();
					dic[key]=list;
				}
				list.Add(row);
			}
			return dic;
		}

		/// <summary>
		/// Reads a DataSet XML stream and returns its first table.
		/// </summary>
		public static DataTable getDataTableFromFileStream(Stream a_stream)
		{
			DataSet ds=new DataSet();
			ds.ReadXml(a_stream);
			a_stream.Close();
			return ds.Tables[0];
		}
	}
}
