// Stands in for the Janus CalendarCombo: a WinForms DateTimePicker that can be read-only and can show
// no date, for binding to a field that may be empty (BindableValue).
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	public class CalendarCombo : DateTimePicker
	{
		const int WM_KEYDOWN = 0x100;
		const int WM_CHAR = 0x102;
		const int WM_LBUTTONDOWN = 0x201;
		const int WM_LBUTTONDBLCLK = 0x203;
		const int WM_MOUSEWHEEL = 0x20A;

		bool isNull;
		MonthCalendar dropDownCalendar = new MonthCalendar();

		public event EventHandler BindableValueChanged;

		public CalendarCombo()
		{
			Format = DateTimePickerFormat.Custom;
			CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
		}

		/// <summary>
		/// A read-only box takes no keys, clicks or wheel turns; its value can still be set.
		/// </summary>
		public bool ReadOnly { get; set; }

		protected override void WndProc(ref Message m)
		{
			if (ReadOnly && (m.Msg == WM_KEYDOWN || m.Msg == WM_CHAR || m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_MOUSEWHEEL))
			{
				return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// The date, or DBNull when the box shows none.
		/// </summary>
		public object BindableValue
		{
			get { return isNull ? (object) DBNull.Value : Value; }
			set
			{
				if (value == null || value is DBNull)
				{
					showNull(true);
				}
				else
				{
					Value = Convert.ToDateTime(value);
					showNull(false);
				}
			}
		}

		private void showNull(bool a_null)
		{
			isNull = a_null;
			CustomFormat = a_null ? " " : CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
		}

		protected override void OnValueChanged(EventArgs e)
		{
			if (isNull)
			{
				showNull(false);
			}
			base.OnValueChanged(e);
			if (BindableValueChanged != null)
			{
				BindableValueChanged(this, e);
			}
		}

		/// <summary>
		/// Kept as set: the drop-down calendar is the DateTimePicker's own.
		/// </summary>
		public MonthCalendar DropDownCalendar
		{
			get { return dropDownCalendar; }
		}
	}
}
