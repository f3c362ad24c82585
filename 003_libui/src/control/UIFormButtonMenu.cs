using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace lib.ui.control {
	/// <summary>
	/// Summary description for Menu.
	/// </summary>
	public class UIFormButtonMenu : System.Windows.Forms.Form, IUIFormButtonMenu {
		#region static region
		
	//Administrar los parents autorizados
		static IDictionary parents;
		static UIFormButtonMenu() {
			parents = new Hashtable();
		}
	/// <summary>
	/// Maneja los parents autorizados para esta instancia. 
	/// </summary>
	/// <param name="form">El parent que devolverá los parents autorizados.</param>
	/// <returns>La instancia creada para el parent.</returns>
		public static IUIFormButtonMenu GetInstance(Form form) {
			// One overlay per window, so repeated calls return the same instance.
			if(!parents.Contains(form)) {
				//Create and Add to list of parents
				parents.Add(form, new UIFormButtonMenu(form));
			}
			return (IUIFormButtonMenu)parents[form];
		}
		#endregion
		#region properties region
		public UIFormButtonsCollection Items {
			get{return items;}
		}
		#endregion
	#region instance region
		
	#region class members
		private System.ComponentModel.IContainer components = null;
		private UIFormButtonsCollection items;
		#endregion

		#region constructors, descructor, dispose
		private UIFormButtonMenu(Form form) {
			InitializeComponent();
			
			//Init button collection and chain events
			items = new UIFormButtonsCollection();
			items.Modified += new EventHandler(items_Modified);

			parentForm = form;
			parentForm.Disposed += new System.EventHandler(ParentForm_Disposed);
			// Must run after parentForm is set, because the handlers read it.
			AttachHandlers();
		}
	#region items coolection
		private void items_Modified(object sender, EventArgs e) {
			//Remove previosly visible items
			Controls.Clear();
			//Добавить кнопки на эту форму
			foreach(UIFormButton b in Items) {
				Controls.Add(b);
			}
			//Перерабатываем позиции и отрисовываем
			CalcSize();
			OnPosition();
		}
	#endregion
		private void ParentForm_Disposed(object sender, System.EventArgs e) {
			//Remove current form from our hash
			Form form = (Form)sender;
			if(form==null) return;
			// Removing the entry lets the map release the closed window; the overlay goes with it.
			if(parents.Contains(form)) parents.Remove(form);
			Dispose();
		}
		protected void AttachHandlers() {
			parentForm.SizeChanged += new System.EventHandler(parent_Refresh);
			parentForm.VisibleChanged += new System.EventHandler(parent_Refresh);
			parentForm.Move += new System.EventHandler(parent_Refresh);
			BackColor = System.Drawing.Color.FromKnownColor(KnownColor.ActiveCaption);
			// Keying out the caption color makes the overlay's own background see-through, so only
			// the buttons show.
			TransparencyKey = BackColor;
		}
	#region size calc
		//перебираем коллекцию кнопок и расставляем их по горизонтали
		private void CalcSize() {
			int Left = 0;
			// Walks backwards, so the last item ends up leftmost and the first item sits next to
			// the standard buttons.
			for(int i=items.Count -1; i >=0; i--) {
				UIFormButton b = (UIFormButton)items[i];
				ButtonSetup(b);
				b.Left = Left;
				Left += b.Width;
				b.Top = SystemInformation.FrameBorderSize.Height;
			}
			// The overlay takes the buttons' size; left at its designed 10x10 it clipped them.
			ClientSize = new Size(Left, SystemInformation.FrameBorderSize.Height + SystemInformation.CaptionButtonSize.Height);
		}
		//Default Button setup
		static readonly Font buttonFont = new Font("System",6.0F,FontStyle.Regular);
		static void ButtonSetup(UIFormButton button) {
			button.Width  = SystemInformation.CaptionButtonSize.Width;
			button.Height = SystemInformation.CaptionButtonSize.Height;
			button.Font = buttonFont;			
		}
	#endregion
		#region Events
		//Parent Refresh
		protected void parent_Refresh(object sender, System.EventArgs e) {
			OnPosition();
		}
		#endregion
	//парент мэнэджэмэнт
		//Calc menu position
		private void OnPosition() {
			// Parent events can still arrive after this overlay is disposed.
			if(!IsDisposed) {
				Top  = parentForm.Top;
				// Keeps the overlay left of the three standard caption buttons and the frame
				// border. For example, with parent Left 100, Width 800, overlay Width 50, button
				// width 18 and border 4: 100+800-50-54-4 = 792.
				Left = parentForm.Left + parentForm.Width - Width - SystemInformation.CaptionButtonSize.Width*3 - SystemInformation.FrameBorderSize.Height;
				Visible  = parentForm.Visible;
			}
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components!=null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
	///Формочка, на которой будет наша кнопочка
		private Form parentForm; 
#region Windows Form Designer generated code

			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.SuspendLayout();
				// 
				// Menu
				// 
				this.ClientSize = new System.Drawing.Size(10, 10);
				this.ControlBox = false;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "Menu";
				this.ShowInTaskbar = false;
				this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
				this.ResumeLayout(false);

			}
			#endregion
		#endregion
	#endregion


	}
}
