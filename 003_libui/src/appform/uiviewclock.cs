using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.appform {
	/// <summary>
	/// Summary description for UIViewClock.
	/// </summary>
	public class UIViewClock : lib.ui.form.UIFunctionFormView {
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private lib.ui.util.ServerClock clock;

		public UIViewClock() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Interval = 500;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// UIViewClock
			// 
			this.autoCreateToolBar = false;
			this.Name = "UIViewClock";
			this.Size = new System.Drawing.Size(100, 0);
			this.Load += new System.EventHandler(this.UIViewClock_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows server time as the window title in 24-hour form, e.g. 14:05:09. The 500 ms
		/// interval keeps the seconds at most half a second late.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e) {
			this.FindForm().Text = this.clock.getServerTime().ToString("HH:mm:ss");
		}

		public override void initializeUI() {
			base.initializeUI ();
			// The clock must exist before the timer starts, since every tick reads it.
			clock = new lib.ui.util.ServerClock();
			timer.Start();
		}

		private void debugOut(Object a_msg, params object[] a_param) {
			lib.util.Library.debugOut(this, a_msg, a_param);
		}

		private void UIViewClock_Load(object sender, System.EventArgs e) {
			
			// Shows a time at once instead of after the first 500 ms tick. The clock must already
			// be created by initializeUI.
			timer_Tick(this, EventArgs.Empty);
			
			this.FindForm().MaximizeBox = false;
			this.FindForm().MinimizeBox = false;
			this.FindForm().Resize += new EventHandler(UIViewClock_Resize);
		}

		private void UIViewClock_Resize(object sender, System.EventArgs e) {
			// Any resize snaps the form back to the smallest size allowed, so only the title bar
			// is shown.
			this.FindForm().Size = new System.Drawing.Size(0, 0);
		}
		
	}
}
