using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	/// <summary>
	/// A button whose text, when it starts with "=", is a message key shown in the current
	/// language; it shows the icons of imageName (several joined by "+" are laid one over the
	/// other) at imageSize, and an error of its Click handlers is shown to the user.
	/// </summary>
	public class UIButton : Button, UIControl
	{
		private string resKey=null;
		private string _imageName=null;
		private Size _imageSize=new Size(16, 16);
		private string _toolTipText=null;

		public UIButton()
		{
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

		[DefaultValue(null)]
		public string imageName
		{
			get { return _imageName; }
			set { _imageName=value; }
		}

		public Size imageSize
		{
			get { return _imageSize; }
			set { _imageSize=value; }
		}

		/// <summary>
		/// The tip shown over the button, in the current language when it is a "=" key.
		/// </summary>
		[DefaultValue(null)]
		public string toolTipText
		{
			get { return ClientLib.getLocalizedString(this, _toolTipText); }
			set { _toolTipText=value; }
		}

		public void refreshLanguage()
		{
			if (resKey!=null)
				base.Text=ClientLib.getLocalizedString(this, resKey);
		}

		public virtual void initializeUI()
		{
			refreshLanguage();
			if (!Library.isEmpty(_imageName))
				Image=ClientLib.getImage(_imageName, _imageSize);
		}

		protected override void OnClick(EventArgs e)
		{
			try
			{
				base.OnClick(e);
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
		}
	}
}
