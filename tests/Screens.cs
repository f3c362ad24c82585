using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

using lib.ui.form;

namespace tests
{
	/// <summary>
	/// What the screen tests share: showing a function view, reaching its private parts and
	/// answering the message boxes it shows.
	/// </summary>
	internal static class Screens
	{
		internal static UIFunctionForm show(UIFunctionFormView a_view)
		{
			UIFunctionForm form=UIFunctionForm.createForm(a_view);
			form.Show();
			return form;
		}

		internal static object field(object a_view, string a_name)
		{
			return a_view.GetType().GetField(a_name, BindingFlags.NonPublic|BindingFlags.Instance).GetValue(a_view);
		}

		/// <summary>
		/// Runs the event handler a_handler of a_view as a click on it would.
		/// </summary>
		internal static void click(object a_view, string a_handler)
		{
			try
			{
				a_view.GetType().GetMethod(a_handler, BindingFlags.NonPublic|BindingFlags.Instance).Invoke(a_view, new object[]{a_view, EventArgs.Empty});
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// Presses a_key in a_focused as the message loop hands it on: to the key processing of the
		/// control and its parents first, then to the control, whose parents preview it.
		/// </summary>
		internal static void press(Control a_focused, Keys a_key)
		{
			Message m=Message.Create(a_focused.Handle, 0x100, (IntPtr)a_key, IntPtr.Zero);
			if (a_focused.PreProcessControlMessage(ref m)!=PreProcessControlState.MessageProcessed)
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic|BindingFlags.Instance).Invoke(a_focused, new object[]{m});
		}

		/// <summary>
		/// Runs a_action, answering each message box it shows with a_answer.
		/// </summary>
		internal static void answer(DialogResult a_answer, ThreadStart a_action)
		{
			System.Windows.Forms.Timer timer=new System.Windows.Forms.Timer();
			timer.Interval=100;
			timer.Tick+=delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
					if (form.Modal) form.DialogResult=a_answer;
			};
			timer.Start();
			try
			{
				a_action();
			}
			finally
			{
				timer.Dispose();
			}
		}
	}
}
