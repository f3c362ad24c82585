using System;
using System.Drawing;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A link whose text, when it starts with "=", is a message key shown in the current language.
	/// The whole text is the link: the control draws it at its TextAlign and raises LinkClicked
	/// when it is clicked (Mono's LinkLabel draws and finds its links only where top-left text
	/// would be).
	/// </summary>
	public class UILinkLabel : LinkLabel, UIControl
	{
		private string resKey=null;

		public UILinkLabel()
		{
			LinkArea=new LinkArea(0, 0);
			Cursor=Cursors.Hand;
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				resKey=value!=null && value.StartsWith("=")?value:null;
				base.Text=ClientLib.getLocalizedString(this, value);
			}
		}

		public void refreshLanguage()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
		}

		public virtual void initializeUI()
		{
			refreshLanguage();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			OnPaintBackground(e);
			TextFormatFlags flags=TextFormatFlags.WordBreak;
			string align=TextAlign.ToString();
			if (align.StartsWith("Middle")) flags|=TextFormatFlags.VerticalCenter;
			if (align.StartsWith("Bottom")) flags|=TextFormatFlags.Bottom;
			if (align.EndsWith("Center")) flags|=TextFormatFlags.HorizontalCenter;
			if (align.EndsWith("Right")) flags|=TextFormatFlags.Right;
			using (Font font=new Font(Font, FontStyle.Underline))
			{
				TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, Enabled?LinkColor:DisabledLinkColor, flags);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			try
			{
				base.OnClick(e);
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(new LinkLabel.Link()));
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
		}
	}
}
