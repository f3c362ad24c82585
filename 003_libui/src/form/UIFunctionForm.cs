using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;
using lib.info;

namespace lib.ui.form
{
	/// <summary>
	/// for functions forms
	/// </summary>
	public class UIFunctionForm : UIForm
	{
		// menu
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		// main view
		public UIFunctionFormView view = null;

		// toolbar
		private ToolBar toolBar = null;

		// system
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Class constructor
		/// </summary>
		public UIFunctionForm() : base()
		{
			// init context menu
			InitializeComponent();
		}


		/// <summary>
		/// get the visible state of toolbar
		/// </summary>
		public bool toolBarVisible {
			// toolBar is created only when the view asks for a toolbar and has task actions;
			// otherwise it stays null, so read this only for a form that got a toolbar.
			get {
				return toolBar.Visible;
			}
		}


		/// <summary>
		/// control the visible state of toolbar
		/// </summary>
		public void setToolbarVisible(bool a_visible)
		{
			// Does nothing while the form is hidden or has no toolbar; a request made before the
			// form is shown is dropped, not queued.
			if ((toolBar != null) && (this.Visible)) {

				debugOut(",toolbar = " + toolBar.Visible + ",set visible = " + a_visible);

				if (toolBar.Visible != a_visible) {

					toolBar.Visible = a_visible;

					if (view != null) {
						// Moving the view down and shrinking it by the same amount keeps its
						// bottom edge fixed; e.g. a 30-pixel toolbar turns a view at Y=0, height
						// 400 into Y=30, height 370. The hide branch reverses this.
						if (a_visible) {
							int toolBarHeight = toolBar.Height;
							Point viewLoc = view.Location;
							view.Location = new Point(viewLoc.X, viewLoc.Y + toolBarHeight);
							view.Size = new Size(view.Width, view.Height - toolBarHeight);
						} else {
							int toolBarHeight = toolBar.Height;
							Point viewLoc = new Point(view.Location.X,view.Location.Y - toolBarHeight);
							view.Location = viewLoc;
							view.Size = new Size(view.Width, view.Height + toolBarHeight);
						}
					}
				}
			}
		}


		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem1,
																						this.menuItem2,
																						this.menuItem3,
																						this.menuItem4,
																						this.menuItem5,
																						this.menuItem6});
			// 
			// menuItem1
			//
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "None";
			//
			// menuItem2
			//
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "1";
			//
			// menuItem3
			//
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "2";
			//
			//
			// menuItem4
			//
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "3";
			//
			//
			// menuItem5
			//
			this.menuItem5.Index = 4;
			this.menuItem5.Text = "4";
			//
			//
			// menuItem6
			//
			this.menuItem6.Index = 5;
			this.menuItem6.Text = "5";
			// 
			// UIFunctionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
			this.ClientSize = new System.Drawing.Size(408, 212);
			this.Name = "UIFunctionForm";
			this.Closing += this.UIForm_Closing;
			this.Closed += new System.EventHandler(this.UIFunctionForm_Closed);
		}
		#endregion


		/// <summary>
		/// methed to create modeless form
		/// </summary>
		public static UIFunctionForm createForm(UIFunctionFormView a_view)
		{

			// create form
			UIFunctionForm f = new UIFunctionForm();
			f.Icon = ClientInfo.IconForm;

			// let view create all its control
			a_view.initializeUI();

			// startup all UIFormView
			setFunctionFormView(f, a_view);

			// set form's information
			f.Text = a_view.Text;

			return f;
		}


		/// <summary>
		/// methed to create modal dialog form
		/// </summary>
		public static UIFunctionForm createDialog(UIFunctionFormView a_view)
		{
			UIFunctionForm f = new UIFunctionForm();
			f.StartPosition = FormStartPosition.CenterParent;
			f.MinimizeBox = false;
			f.MaximizeBox = false;
			f.Icon = ClientInfo.IconForm;
			// Let view create all its control
			a_view.initializeUI();

			// startup all UIFormView
			setFunctionFormView(f, a_view);

			// set form's information
			f.Text = a_view.Text;

			return f;
		}


		/// <summary>
		/// pass UIFunctionFormView into UIFunctionForm, create toolbar, and bounding UIEvent.processFormKeyDown/...
		/// </summary>
		private static void setFunctionFormView(UIFunctionForm a_form, UIFunctionFormView a_view) { 

			// Stays 0 when no toolbar is built, so the view sits at the top and the form gets no
			// extra height.
			int toolbarHeight = 0;

			// If UIFunctionFormView is not null,
			// create toolbar and form according to UIFunctionFormView object
			if ((a_view != null) && (a_view.autoCreateToolBar) && (a_view.allTaskActions().Count > 0)) {

				// create toolbar and put task action into it

				if (a_form.components == null) {
					a_form.components = new System.ComponentModel.Container();
				}			
				// Registered in the form's container so the image list's lifetime follows that
				// container.
				ImageList imageList = new ImageList(a_form.components);
				int imgSize = 24;
				imageList.ImageSize = new Size(imgSize, imgSize);
				imageList.ColorDepth = ColorDepth.Depth16Bit;
				imageList.TransparentColor = System.Drawing.Color.Transparent;
				
				a_form.toolBar = new ToolBar();
				a_form.toolBar.TabStop = false;
				a_form.toolBar.TabIndex=9999;
				a_form.toolBar.CausesValidation = true;
				a_form.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(a_form.toolBar_ButtonClick);
				a_form.toolBar.Appearance = ToolBarAppearance.Flat;
				a_form.toolBar.DropDownArrows = true;
				a_form.toolBar.ImageList = imageList;
				a_form.toolBar.ShowToolTips = true;
				a_form.toolBar.TextAlign = ToolBarTextAlign.Right;
				a_form.toolBar.Wrappable = false;

				IEnumerator en = a_view.allTaskActions().GetEnumerator();
				int imgCount = 0;
				while (en.MoveNext()) {
					UITaskAction ta = en.Current as UITaskAction;
					// Only actions with showToolBarButton get a button; toolBar_ButtonClick finds
					// the action through the button stored on it here.
					if ((ta != null) && (ta.showToolBarButton)) {
						ToolBarButton tbb = new ToolBarButton();
						ta.toolBarButton = tbb;
						Image img = ClientLib.getImage(ta.imageName, 96);
						// imgCount advances only when an image is added, so ImageIndex always
						// matches a real position in imageList; an action without an image gets a
						// button with no image.
						if (img != null) {
							imageList.Images.Add(img);
							tbb.ImageIndex = imgCount++;
						}
						a_form.toolBar.Buttons.Add(tbb);
					}
				}

				a_form.Controls.Add(a_form.toolBar);
				toolbarHeight = a_form.toolBar.Height + 6;
			}
					
					// setup form's size
			a_form.KeyPreview = true; // so form can handle / consume all key press events
			// With KeyPreview on, the form sees each key before the focused control, so the view's
			// handlers get every key press.
			a_form.KeyDown += new System.Windows.Forms.KeyEventHandler(a_view.processFormKeyDown);
			a_form.KeyPress += new System.Windows.Forms.KeyPressEventHandler(a_view.processFormKeyPress);
			// E.g. a 400x300 view with a 30-pixel toolbar gives toolbarHeight 36 and a form of
			// 408x363.
			a_form.Size = new Size(a_view.Width + OffsetFormBorderWidth, a_view.Height + OffsetFormBorderHeight + toolbarHeight);
			a_form.StartPosition = FormStartPosition.CenterScreen;
			a_view.Location = new Point(0, toolbarHeight);
			// Anchored on all four sides, the view resizes with the form.
			a_view.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			
			a_form.view = a_view;

			// attach UIFormView into UIFunctionForm
			a_form.Controls.Add(a_view);

			// startup UIFormView
			if (a_view != null) {
				// Runs only after the view has been added to the form's controls.
				a_view.initializeUIForm();
			}
		}



		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {

			// Matching by button reference rather than position is needed because actions without
			// a button leave gaps between the action list and the toolbar buttons.
			IEnumerator en = view.allTaskActions().GetEnumerator();
			while (en.MoveNext()) {
				UITaskAction ta = en.Current as UITaskAction;
				if ((ta != null) && (ta.toolBarButton == e.Button)) {

					// Task errors are reported and not rethrown; the wait cursor is reset either
					// way.
					try {
						Cursor.Current = Cursors.WaitCursor;
						view.performTask(ta);

					} catch (Exception exp) {

						ClientLib.errHandle(this, exp);

					} finally {

						Cursor.Current = Cursors.Default;

					}
				}
			}
		}


		/// <summary>
		/// event handler before close form
		/// </summary>
		private void UIForm_Closing(object sender, CancelEventArgs e)
		{
			// An exception from onBeforeExit is reported and keeps the form open.
			try {
				if (this.view != null) {
					view.onBeforeExit(this, e);
				}
			} catch (Exception exp) {
				ClientLib.errHandle(this, exp);
				e.Cancel = true;
			}

		}


		/// <summary>
		/// UIFunctionForm set misc, i.e. Customized setting
		/// </summary>
		public void setMiscSettings(string a_setting)
		{
			if (this.view != null) {
				view.setMiscSettings(a_setting);
			}
		}


		/// <summary>
		/// UIFunctionForm get misc, i.e. Customized setting
		/// </summary>
		public string getMiscSettings()
		{
			if (this.view != null) {
				return view.getMiscSettings();
			}
			// null when no view is attached.
			return null;
		}



		/// <summary>
		/// get function id
		/// </summary>
		public string getFunctionId()
		{
			if (this.view != null) {
				return view.functionId;
			}
			return null;
		}


		/// <summary>
		/// debug message
		/// </summary>
		private void debugOut(object a_msg)
		{
			Library.debugOut(this, a_msg);
		}

		private void UIFunctionForm_Closed(object sender, System.EventArgs e)
		{
			try {
				if (this.view != null) {
					view.onAfterExit(this, EventArgs.Empty);
				}
			} catch (Exception exp) {
				// The form is already closed, so errors are only reported.
				ClientLib.errHandle(this, exp);
			}

		}

		/// <summary>
		/// Mono paints an MDI child's title bar itself and does not repaint it when only the text
		/// changes (the server clock's title ticks); a move there and back repaints it.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (IsMdiChild && IsHandleCreated && WindowState == FormWindowState.Normal) {
				Location = new Point(Left + 1, Top);
				Location = new Point(Left - 1, Top);
			}
		}
	}
}
