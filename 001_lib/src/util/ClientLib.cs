/*
 * Static WinForms helpers for the client. Images and icons are loaded by name through
 * ClientInfo.CurrentIconLibrary and cached per name, with question.ico as the fallback when
 * loading fails. Error and message boxes are owned by the form found from the sender, falling back
 * to the active form. Other helpers bind controls, detect design mode for localization, defer
 * focus changes with BeginInvoke, read server dates through ClientInfo.CurrentDBEngine and play
 * sounds through winmm PlaySound.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using lib.info;
using lib.service;

namespace lib.util
{
	/// <summary>
	/// Summary description for ClientLib.
	/// </summary>
	public class ClientLib
	{
		private static IDictionary imageCache=new Hashtable();
		private static IDictionary iconCache=new Hashtable();

		public ClientLib()
		{
		}
        [DllImport("winmm.dll", SetLastError = true)]
        static extern bool PlaySound(string pszSound, IntPtr hMod, SoundFlags sf);

		/// <summary>
		/// Composes a layered image: the name is split on '+', and every loaded layer is drawn
		/// stretched to a_size over a bitmap made from the first layer. Example: doc.ico+lock.ico
		/// at 16x16 scales doc.ico into the bitmap, draws it again over itself, then draws lock.ico
		/// on top.
		/// </summary>
		public static Image getImage(string a_name, Size a_size)
		{
			if (a_name==null) return null;
			string[] fileNames=a_name.Split('+');
			Image baseImage=null;
			foreach (string aFile in fileNames)
			{
                string fileName = aFile.Trim();
				Image layerImage=getImage(fileName);
				if (layerImage!=null)
				{
					if (baseImage ==null)
					{
						baseImage=new Bitmap(layerImage, a_size);
					}
					Graphics gra=Graphics.FromImage(baseImage);
					gra.DrawImage(layerImage,new Rectangle(0,0,a_size.Width, a_size.Height));
					gra.Dispose();
				}
			}
			return baseImage;
		}

		public static Image getImage(string a_name, int a_size)
		{
			Size size=new Size(a_size, a_size);
			return getImage(a_name, size);
		}
		
		public static Image getImage(string a_name)
		{
			if (a_name==null) return null;
			// Cached images are shared, so every caller asking for the same name gets the same
			// Image object.
			Image image=(Image)imageCache[a_name];
			if (image==null)
			{
				try
				{
					image=Image.FromStream(ClientInfo.CurrentIconLibrary.getIconFile(a_name), true);
					imageCache[a_name]=image;
				}
				catch (Exception e)
				{
					Library.errHandle("ClientLib", e);
					// The fallback image is not cached, so a failing name is retried and logged on
					// every call; a failure while loading question.ico itself is not caught.
					return Image.FromStream(ClientInfo.CurrentIconLibrary.getIconFile("question.ico"), true);
				}
			}
			return image;
		}

		public static Icon getIcon(string a_name)
		{
			if (a_name==null) return null;
			Icon icon=(Icon)iconCache[a_name];
			if (icon==null)
			{
				try
				{
					icon=new Icon(ClientInfo.CurrentIconLibrary.getIconFile(a_name));
					iconCache[a_name]=icon;
				}
				catch (Exception e)
				{
					Library.errHandle("ClientLib", e);
					// Same fallback rule as getImage: the question icon is built fresh each time
					// and never cached.
					return new Icon(ClientInfo.CurrentIconLibrary.getIconFile("question.ico"));
				}
			}
			return icon;
		}

		//Common method
		public static string getLocalizedExceptionMessage(Exception a_exception)
		{
			return Library.getLocalizedExceptionMessage(ClientInfo.CurrentLanguage, a_exception);
		}

		//Common method
		public static void errHandle(object a_sender, Exception a_exception)
		{
            Library.errHandle(a_sender, a_exception);
            // The error is always logged; a message box appears only when a form can be found to
            // own it.
            Form frm = findForm(a_sender);
			string msg=getLocalizedExceptionMessage(a_exception);
			if (frm!=null)
				showError(frm, msg);
		}

		public static Form findForm(object a_control)
		{
			Form frm =null;
			if (a_control!=null && a_control is Control)
			{
				frm=((Control)a_control).FindForm();
			}
			// Falls back to the active form when the sender is not a control or FindForm found
			// none.
			if (frm ==null)
			{
				frm=Form.ActiveForm;
			}
			// A form that is being disposed yields null, so no dialog gets it as owner.
			if (frm!=null && frm.Disposing)
			{
				frm=null;
			}
			return frm;
		}
		//Common method
		public static void setDataRowNumericFieldZero(DataRow a_row)
		{
			Library.setDataRowNumericFieldZero(a_row);
		}

		//Common method
		public static void setDataRowDataTimeFieldSystemDate(DataRow a_row, DateTime a_date)
		{
			DateTime bizDate=DateTime.MinValue;
			foreach (DataColumn column in a_row.Table.Columns)
			{
				if (column.DataType.Equals(typeof(DateTime)))
				{
					// bizDate takes a_date at the first DateTime column, so every DateTime column
					// ends up holding a_date.
					if (bizDate==DateTime.MinValue)
					{
						bizDate=a_date;
					}
					a_row[column]=bizDate;
				}
			}
		}

		//Common method
		public static void setDataRowDataTimeFieldSystemDate(DataRow a_row)
		{
			// One server round trip supplies the date for all DateTime columns of the row.
			setDataRowDataTimeFieldSystemDate(a_row, ClientLib.getServerSysDate());
		}

		/*=========================
		  Client method
		  ========================*/
		//Client method
		public static DialogResult showConfirm(Object a_control, string a_msg, MessageBoxButtons a_buttons, MessageBoxDefaultButton a_default_button)
		{
			Form frm=findForm(a_control);
			return MessageBox.Show(frm, a_msg, "", a_buttons, MessageBoxIcon.Question,	a_default_button);
		}

		public static DialogResult showConfirm(Object a_control, string a_msg, MessageBoxButtons a_buttons)
		{
			return showConfirm(a_control, a_msg, a_buttons, MessageBoxDefaultButton.Button1);	
		}

		public static void showError(Object a_control, string a_msg)
		{
			showMessage(a_control, a_msg, MessageBoxIcon.Error);
		}
		/// <summary>
		/// Empty body, so debug text passed here, as in showMessage, is discarded.
		/// </summary>
		private static void debugOut(object a_msg, params object[] a_param)
		{
		}

		//Client method
		public static void showMessage(Object a_control, string a_msg)
		{
			showMessage(a_control, a_msg, MessageBoxIcon.Information);
		}

		public static void showMessage(Object a_control, string a_msg, MessageBoxIcon a_icon)
		{
			Form frm=findForm(a_control);
			debugOut("show message form = "+(frm==null?"null":frm.Name));
			MessageBox.Show(frm, a_msg, "", MessageBoxButtons.OK, a_icon);
		}

		//Client method
		public static void unbindControlDataSource(System.Windows.Forms.Control a_control, string a_bindname)
		{
			// Does nothing when the property has no binding.
			if (a_control.DataBindings[a_bindname]!=null)
			{
				a_control.DataBindings.Remove(a_control.DataBindings[a_bindname]);
			}	
		}

		public static void bindControlDataSource(System.Windows.Forms.Control a_control, string a_bindname, object a_datasource, string a_datamember)
		{
			try
			{
				// A null source or member skips binding silently instead of failing.
				if (a_datasource!=null && a_datamember!=null)
				{
					Binding binding=new Binding(a_bindname, a_datasource, a_datamember);
					a_control.DataBindings.Add(binding);
				}
			}
			catch (Exception e)
			{
				Library.displayAllColumnNames(a_datasource);
				Library.debugOut(a_control, "error in binding datasource "+a_datasource+","+a_datamember);
				Library.errHandle("ClientLib", e);
				// After logging the column names and the error, the exception is rethrown so the
				// caller still sees the failure.
				throw e;
			}
		}

		//Client method
		public static bool isDesignMode(IComponent a_control)
		{
			//check design mode
			if (a_control.Site!=null)
			{
				// True only when the component is sited, its site provides a designer host, and
				// that host has a designer for it.
				IDesignerHost host=(IDesignerHost)a_control.Site.GetService(typeof(IDesignerHost));
				if (host!=null)
				{
					IDesigner iDesigner = host.GetDesigner(a_control);
					if (iDesigner!=null)
					{
						return true;
					}
				}
			}
			return false;
		}

		//Client method
		public static string getLocalizedString(string a_text)
		{
			return Library.getLocalizedString(ClientInfo.CurrentLanguage, a_text);
		}

		//Client method
		public static string getLocalizedString(IComponent a_control,string a_text)
		{
			if (isDesignMode(a_control))
			{
				return a_text;
			}
			else
			{
				return getLocalizedString(a_text);
			}
		}

		public static DateTime getServerSysDate()
		{
			return ClientInfo.CurrentDBEngine.getSysDate();
		}
		
		public static DateTime getServerSysDateTime()
		{
			return ClientInfo.CurrentDBEngine.getSysDateTime();
		}

		//Client method
		public static void setFocus(System.Windows.Forms.Control a_current_control, System.Windows.Forms.Control a_focus_control)
		{
			// BeginInvoke posts the focus change to the control's UI thread, so it runs after the
			// current event handler returns; WaitCallback is used only for its single-object
			// signature.
			a_current_control.BeginInvoke(new WaitCallback(focusControl), new object[]{a_focus_control});
		}

		public static void setFirstControlFocus(System.Windows.Forms.Control a_control)
		{
			setFirstControlFocus(a_control, true);
		}

		//Client method
		private static void setFirstControlFocus(System.Windows.Forms.Control a_control, bool a_invoke_mode)
		{
			if (a_invoke_mode)
			{
				a_control.BeginInvoke(new WaitCallback(focusFirstControl), new object[]{a_control});
			}
			else
			{
				// SelectNextControl with a null start selects the first tab-stop child in tab
				// order.
				a_control.SelectNextControl(null, true, true, true, false);
			}
		}

		private static void focusFirstControl(object a_control)
		{
			if (a_control is Control)
			{
				((Control)a_control).SelectNextControl(null, true, true, true, false);
			}
		}

		private static void focusControl(object a_control)
		{
			if (a_control is Control)
			{
				((Control)a_control).Focus();
			}
		}

		public static void playSound(string a_file)
		{
			try
			{
				if (Library.isEmpty(a_file))
				{
                    // An empty name plays ding.wav, and SND_ASYNC returns before playback ends.
                    // The return value is ignored, so a missing sound file fails quietly; the
                    // catch sees only errors such as the DLL or entry point failing to load.
                    PlaySound("ding.wav", IntPtr.Zero, SoundFlags.SND_ASYNC | SoundFlags.SND_FILENAME);
				}
				else
				{
                    PlaySound(a_file, IntPtr.Zero, SoundFlags.SND_ASYNC | SoundFlags.SND_FILENAME);
				}
			}
			catch (Exception e)
			{
				Library.errHandle("ClientLib", e);
			}
		}

	}
}
