using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.client;
using lib.icons;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.design;
using lib.ui.form;
using lib.util;

namespace LibUiExample
{
	/// <summary>
	/// One short example of the lib.ui parts that no screen of mts.exe opens: the layout designer,
	/// a caption button, the input box, the names in other languages and the dial screen.
	/// </summary>
	public class LibUiExampleView : UIView
	{
		private UIView viewSample=new UIView();
		private UILabelDesignerItem lblName=new UILabelDesignerItem();
		private UITextBox txtName=new UITextBox();
		private UITextBox txtResult=new UITextBox();
		private DataTable tableSetting=new DataTable("setting");

		public LibUiExampleView()
		{
			Size=new Size(480, 280);
			Text="lib.ui example";
			viewSample.SetBounds(8, 8, 380, 100);
			viewSample.BorderStyle=BorderStyle.FixedSingle;
			lblName.Name="lblName";
			lblName.Text="Name";
			lblName.SetBounds(8, 12, 80, 20);
			txtName.SetBounds(96, 10, 200, 22);
			viewSample.Controls.AddRange(new Control[] {lblName, txtName});
			Controls.Add(viewSample);
			addButton("Design", 8, new EventHandler(btnDesign_Click));
			addButton("Input", 124, new EventHandler(btnInput_Click));
			addButton("Names", 240, new EventHandler(btnNames_Click));
			addButton("Dial", 356, new EventHandler(btnDial_Click));
			txtResult.Multiline=true;
			txtResult.ReadOnly=true;
			txtResult.SetBounds(8, 152, 464, 120);
			Controls.Add(txtResult);
			// the columns UIDesignerView writes for each designer item
			foreach (string column in new string[] {"setting_name", "x", "y", "width", "height", "visible", "misc_setting"})
				tableSetting.Columns.Add(column);
		}

		private void addButton(string a_text, int a_x, EventHandler a_click)
		{
			UIButton button=new UIButton();
			button.Text=a_text;
			button.SetBounds(a_x, 116, 110, 28);
			button.Click+=a_click;
			Controls.Add(button);
		}

		/// <summary>
		/// Once the view is on its form, the form gets a caption button that shows the help.
		/// </summary>
		public override void initializeUIForm()
		{
			UIFormButton btnHelp=new UIFormButton();
			btnHelp.Text="?";
			btnHelp.Click+=new EventHandler(btnHelp_Click);
			UIFormButtonMenu.GetInstance(FindForm()).Items.Add(btnHelp);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			txtResult.Text="Design: drag the label Name, then OK\r\nInput: type 5k, then OK\r\n"+
				"Names: edit a name, then OK\r\nDial: edit the number, then Dial";
		}

		/// <summary>
		/// The sample view goes into the designer; on OK its layout is saved into tableSetting,
		/// and the saved layout is put back (after Cancel, the one saved last).
		/// </summary>
		private void btnDesign_Click(object sender, EventArgs e)
		{
			UIDesignerView designer=new UIDesignerView();
			Point location=viewSample.Location;
			viewSample.Location=new Point(0, 0);
			designer.getDesignerView().Controls.Add(viewSample);
			using (UIForm form=UIForm.createDialog(designer))
			{
				designer.initDraggingItem();
				if (form.ShowDialog(FindForm())==DialogResult.OK)
				{
					tableSetting.Clear();
					designer.saveViewSettings(tableSetting);
				}
				designer.populateViewSettings(tableSetting);
				viewSample.Location=location;
				Controls.Add(viewSample);
			}
			DataRow[] rows=tableSetting.Select("setting_name='lblName'");
			txtResult.Text=rows.Length==0 ? "No layout saved" :
				"Saved "+tableSetting.Rows.Count+" rows; lblName at "+rows[0]["x"]+", "+rows[0]["y"]+
				"; the label now at "+lblName.Left+", "+lblName.Top;
		}

		private void btnInput_Click(object sender, EventArgs e)
		{
			UIViewMessageBoxInput view=new UIViewMessageBoxInput();
			view.messageText="Quantity (5k gives 5000)";
			view.inputDecimal=0;
			using (UIForm form=UIForm.createDialog(view))
				if (form.ShowDialog(FindForm())==DialogResult.OK)
					txtResult.Text="Quantity read back: "+view.inputDecimal;
		}

		private void btnNames_Click(object sender, EventArgs e)
		{
			Names names=new Names();
			names.eng="Order";
			names.big5="訂單";
			ViewOtherLanguageNames view=new ViewOtherLanguageNames();
			view.loadNames(names.toXml());
			using (UIForm form=UIForm.createDialog(view))
				if (form.ShowDialog(FindForm())==DialogResult.OK)
					txtResult.Text=view.saveNamesToXml();
		}

		private void btnDial_Click(object sender, EventArgs e)
		{
			ExampleDial view=new ExampleDial();
			view.setDialTo("21234567");
			using (UIFunctionForm form=UIFunctionForm.createDialog(view))
				form.ShowDialog(FindForm());
		}

		/// <summary>
		/// The dial screen with a handler of its Dial action, which only shows the number.
		/// </summary>
		private class ExampleDial : UIViewDial
		{
			public ExampleDial()
			{
				tbDial.ActionPerformed+=new EventHandler(tbDial_ActionPerformed);
			}

			private void tbDial_ActionPerformed(object sender, EventArgs e)
			{
				ClientLib.showMessage(this, "Dialing "+txtDial.Text);
			}
		}

		[STAThread]
		static void Main()
		{
			ClientInfo.CurrentIconLibrary=new ExampleIconLib();
			Application.Run(UIForm.createForm(new LibUiExampleView()));
		}
	}

	/// <summary>
	/// The program's icons, embedded here as LibUiExample.&lt;name&gt;, where IconLib looks.
	/// </summary>
	public class ExampleIconLib : IconLib
	{
	}
}
