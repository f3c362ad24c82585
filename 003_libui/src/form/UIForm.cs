using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lib.util;
using lib.info;

namespace lib.ui.form
{
	/// <summary>
	/// Standard form for the system
	/// </summary>
	public class UIForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Added to the view's size so the client area fits the view: a 400x300 view gives a
		/// 408x327 form.
		/// </summary>
		protected const int OffsetFormBorderWidth = 8;
		protected const int OffsetFormBorderHeight = 27;

		public UIForm()
		{
			InitializeComponent();

			// defaults
			this.AutoScale = false;
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
			this.ClientSize = new System.Drawing.Size(408, 237);
			this.Name = "UIForm";
		}
		#endregion
		#region utilities
		/// <summary>
		/// Method to create a UIForm containing UIView to show, using the configurated icon//
		/// </summary>
		/// <param name="a_view"></param>
		/// <returns></returns>
		public static UIForm createForm(lib.ui.control.UIView a_view)
		{
			UIForm tempForm = new UIForm();
			tempForm.Icon = ClientInfo.IconForm;
			// Runs before addViewToForm, which sizes the form from the view and copies its Text.
			a_view.initializeUI();
			tempForm.addViewToForm(a_view);
			tempForm.Text = a_view.Text;
			return(tempForm);
		}
		/// <summary>
		/// A form that is designed to be a dialog, with no maximize or minimize button, start centered
		/// on the container.
		/// </summary>
		/// <param name="a_view"></param>
		/// <returns></returns>
		public static UIForm createDialog(lib.ui.control.UIView a_view)
		{
			UIForm tempForm = new UIForm();
			tempForm.StartPosition = FormStartPosition.CenterParent;
			tempForm.MinimizeBox = false;
			tempForm.MaximizeBox = false;
			tempForm.Icon = ClientInfo.IconForm;
			a_view.initializeUI();
			tempForm.addViewToForm(a_view);
			tempForm.Text = a_view.Text;
			return(tempForm);
		}
		private void addViewToForm(lib.ui.control.UIView a_view)
		{
			if(a_view != null)
			{
				this.Size = new System.Drawing.Size(a_view.Width + OffsetFormBorderWidth,
					a_view.Height + OffsetFormBorderHeight);
				a_view.Location = new System.Drawing.Point(0,0);
				a_view.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
					| AnchorStyles.Left | AnchorStyles.Right;
				this.Controls.Add(a_view);

				// key events on the form
				this.KeyPreview = true; 
				this.KeyDown +=new KeyEventHandler(a_view.processFormKeyDown);
				this.KeyPress +=new KeyPressEventHandler(a_view.processFormKeyPress);

				// Called last, once the view is on the form and its key handlers are attached.
				a_view.initializeUIForm();
			}
		}
		/// <summary>
		/// A view's exit disposes its form; Mono keeps the owner of a modal form disabled unless
		/// the form is closed first.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Modal)
				Close();
			base.Dispose(disposing);
		}
		#endregion
		#region out
		/// <summary>
		/// debug method
		/// </summary>
		private void debugOut(Object a_msg)
		{
			Library.debugOut(this,a_msg);
		}
		#endregion
		#region properties
		/// <summary>
		/// Hides the base property so the designer treats false, the constructor's setting, as the
		/// default.
		/// </summary>
		[DefaultValueAttribute(false)]
		public new bool AutoScale 
		{
			get { return base.AutoScale;}
			set { base.AutoScale = value; }
		}
		#endregion
	}
}
