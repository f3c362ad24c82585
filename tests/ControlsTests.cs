/*
 * Tests lib.ui's grid, tree, layout designer and dialogs on real shown forms against the
 * application server hosted by AppServerFixture. Each test shows its control on a form and
 * disposes that form in finally. Protected handlers are reached through the TestGrid subclass or
 * by reflection. Modal windows opened during an action are answered by a WinForms timer that scans
 * Application.OpenForms, because the modal loop blocks the test thread itself.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Janus.Windows.GridEX;
using lib.exception;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.design;
using lib.ui.form;
using lib.ui.util;
using mts.icons;
using mts.info;
using Xunit;

namespace tests
{
	/// <summary>
	/// The grid, the tree, the layout designer and the dialogs of lib.ui, on a display, against the
	/// server stand-in hosted in this process.
	/// </summary>
	[Collection("AppServer")]
	public class ControlsTests
	{
		public ControlsTests(AppServerFixture a_fixture)
		{
			// xUnit builds a new instance for every test, so each test starts with a fresh ADMIN
			// login and new lookup and icon providers. The unused fixture argument makes sure the
			// host is already running.
			UIViewLogin.login("HK", "ST01", "eng", "ADMIN", "admin123");
			ClientInfo.initSetupSetting();
			ClientInfo.LookupProcesser=new MTSLookupTableProcessor();
			ClientInfo.CurrentIconLibrary=new MTSIconLib();
		}

		/// <summary>
		/// Exposes UIGrid's protected event raisers, so tests can fire cell update, edit checks and
		/// keys directly without typing into the control.
		/// </summary>
		class TestGrid : UIGrid
		{
			public UpdatingCellEventArgs update(string a_col, object a_value)
			{
				// Runs the grid's update logic as if a_value were typed into a_col of the current
				// row. The caller reads Cancel or Value from the returned args to see whether the
				// edit was refused or rewritten.
				UpdatingCellEventArgs e=new UpdatingCellEventArgs(RootTable.Columns[a_col], null, a_value);
				OnUpdatingCell(e);
				return e;
			}

			public bool mayEdit(int a_row, string a_col)
			{
				// Moves the current cell first, because the edit check applies to the current row.
				// The args name only the column.
				CurrentCell=Rows[a_row].Cells[0];
				EditingCellEventArgs e=new EditingCellEventArgs(RootTable.Columns[a_col]);
				OnEditingCell(e);
				return !e.Cancel;
			}

			public void key(Keys a_key)
			{
				OnKeyDown(new KeyEventArgs(a_key));
			}
		}

		/// <summary>
		/// Runs a_action, answering the modal windows it shows: a lookup dialog with OK once a_pick
		/// has chosen in it, any other (a message) by closing it.
		/// </summary>
		private static void answering(Action<UIViewLookup> a_pick, Action a_action)
		{
			// A WinForms timer ticks on the UI thread. The modal dialog's own message loop keeps
			// pumping it, so Tick can reach the dialog while a_action is blocked inside
			// ShowDialog.
			Timer timer=new Timer();
			timer.Interval=200;
			timer.Tick+=delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					// Handles only the first modal form per tick. Any later dialog waits for the
					// next tick, 200 ms on.
					if (!form.Modal) continue;
					// A lookup dialog is recognised by a UIViewLookup as its first control.
					// Setting DialogResult to OK ends its modal loop as if OK were pressed.
					UIViewLookup view=form.Controls.Count>0 ? form.Controls[0] as UIViewLookup : null;
					if (view!=null)
					{
						a_pick(view);
						form.DialogResult=DialogResult.OK;
					}
					else
						form.Close();
					break;
				}
			};
			timer.Start();
			// The timer is disposed even if a_action throws, so it cannot answer a later test's
			// dialogs.
			try { a_action(); }
			finally { timer.Dispose(); }
		}

		private static Form show(Control a_control)
		{
			// Shows the control in a plain form so its handles exist. Disposing the form later
			// disposes the control too.
			Form form=new Form();
			form.Controls.Add(a_control);
			form.Show();
			return form;
		}

		private static DataTable users()
		{
			DataTable t=new DataTable("t");
			t.Columns.Add("user_code");
			t.Columns.Add("name");
			t.Rows.Add("TRADER", "Trader");
			// AcceptChanges marks TRADER as Unchanged, so grids treat it as a loaded row rather
			// than a new one.
			t.AcceptChanges();
			return t;
		}

		[Fact]
		public void gridLookupColumnRefusesNoMatchFillsOneAndOffersSeveral()
		{
			TestGrid grid=new TestGrid();
			UIGridColumnStyle style=new UIGridColumnStyle();
			style.key="name";
			style.editStyle=UIGridColumnEditStyle.Lookup;
			style.lookupKey="USER";
			style.lookupValueMemberColumnName="user_code";
			grid.gridAttribute.columnStyles.Add(style);
			grid.DataSource=users();
			Form form=show(grid);
			try
			{
				grid.initializeUI();
				bool offered=false;
				// Traced from the asserts. zzz matches no USER entry, so the edit is cancelled and
				// TRADER stays. adm matches only Administrator, which is filled in with user_code
				// ADMIN and no dialog. r matches several entries, so the dialog appears and
				// picking its second row gives Trader.
				answering(delegate(UIViewLookup a_view) { offered=true; a_view.gridLookup.CurrentCell=a_view.gridLookup.Rows[1].Cells[0]; }, delegate
				{
					Assert.True(grid.update("name", "zzz").Cancel);
					Assert.Equal("TRADER", grid.getSelectedGridRow()["user_code"]);
					Assert.False(offered);
					Assert.Equal("Administrator", grid.update("name", "adm").Value);
					Assert.Equal("ADMIN", grid.getSelectedGridRow()["user_code"]);
					Assert.False(offered);
					Assert.Equal("Trader", grid.update("name", "r").Value);
					Assert.True(offered);
				});
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void gridProtectsColumnsOfLoadedRowsOnly()
		{
			TestGrid grid=new TestGrid();
			// Row 0 is the accepted TRADER row and row 1 is NEW, added but never accepted. Only
			// the new row may edit these protected columns.
			grid.gridAttribute.protectOldRowColumns="name, user_code";
			DataTable t=users();
			t.Rows.Add("NEW", "New");
			grid.DataSource=t;
			Form form=show(grid);
			try
			{
				Assert.False(grid.mayEdit(0, "user_code"));
				Assert.True(grid.mayEdit(1, "user_code"));
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void gridShowsNoBlankRowOnceANewRecordIsTakenAndDeleteDropsAHalfEnteredOne()
		{
			TestGrid grid=new TestGrid();
			DataTable t=users();
			grid.DataSource=t;
			Form form=show(grid);
			try
			{
				grid.initializeUI();
				// Down from the last row starts a new record. Once it has a value and the cell
				// leaves it, the table and the grid both hold 2 rows, with no extra blank row.
				grid.key(Keys.Down);
				grid.SetValue("user_code", "NEW");
				grid.CurrentCell=grid.Rows[0].Cells[0];
				Assert.Equal(new object[]{2, 2}, new object[]{t.Rows.Count, grid.RowCount});
				grid.CurrentCell=grid.Rows[1].Cells[0];
				// A second new record that is entered and left with no value adds nothing, so the
				// counts stay at 2.
				grid.key(Keys.Down);
				grid.BeginEdit(false);
				grid.EndEdit();
				grid.CurrentCell=grid.Rows[0].Cells[0];
				Assert.Equal(new object[]{2, 2}, new object[]{t.Rows.Count, grid.RowCount});
				grid.CurrentCell=grid.Rows[1].Cells[0];
				grid.key(Keys.Down);
				grid.SetValue("user_code", "HALF");
				// A new record that is only half entered is dropped outright on a confirmed
				// Delete, so the counts stay at 2.
				Screens.answer(DialogResult.Yes, delegate { grid.key(Keys.Delete); });
				Assert.Equal(new object[]{2, 2}, new object[]{t.Rows.Count, grid.RowCount});
				grid.CurrentCell=grid.Rows[0].Cells[0];
				// Deleting the loaded TRADER row only marks it Deleted. It stays in t.Rows with
				// that RowState.
				Screens.answer(DialogResult.Yes, delegate { grid.key(Keys.Delete); });
				Assert.Equal(DataRowState.Deleted, t.Rows[0].RowState);
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void gridColumnSettingsComeBackInTheirOrderWidthAndVisibility()
		{
			UIGrid grid=new UIGrid();
			DataTable t=users();
			t.Columns.Add("remark");
			grid.DataSource=t;
			Form form=show(grid);
			try
			{
				// The settings string lists visible columns in order as name=width pairs. remark
				// is missing from the string, so it is hidden, and reading the settings back gives
				// the same string.
				grid.populateColumnSettings("name=120,user_code=80");
				Assert.False(grid.RootTable.Columns["remark"].Visible);
				Assert.Equal("name=120,user_code=80", grid.getColumnSettings());
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void lookupSelectDataRowLeavesOutKeysAlreadyInTheTable()
		{
			DataTable dest=users();
			int offered=0;
			answering(delegate(UIViewLookup a_view) { offered=a_view.gridLookup.RowCount; a_view.gridLookup.setAllRowsSelected(true); }, delegate
			{
				// dest already holds TRADER, so the USER lookup offers only the one key not yet in
				// the table. Selecting all rows adds it, with ADMIN's name copied from the lookup.
				UIViewLookup.selectDataRow(null, "USER", null, dest, "user_code", "user_code, name");
			});
			Assert.Equal(1, offered);
			Assert.Equal(2, dest.Rows.Count);
			Assert.Equal("Administrator", dest.Select("user_code='ADMIN'")[0]["name"]);
		}

		[Fact]
		public void checkingATreeNodeChecksItsChildrenAndItsParents()
		{
			DataTable functions=new DataTable();
			functions.Columns.Add("func_code");
			functions.Columns.Add("folder_code");
			functions.Columns.Add("parent_code");
			functions.Columns.Add("name");
			// Folders are keyed by folder_code and functions by func_code, and each row names its
			// parent. This builds Folder > Sub folder > One, Two.
			functions.Rows.Add("", "F", "", "Folder");
			functions.Rows.Add("", "G", "F", "Sub folder");
			functions.Rows.Add("G.1", "", "G", "One");
			functions.Rows.Add("G.2", "", "G", "Two");
			UITreeNode root=new UITreeNode();
			UILib.constructFunctionHierachy(functions, root);
			UITreeView tree=new UITreeView();
			tree.CheckBoxes=true;
			foreach (TreeNode node in root.Nodes)
				tree.Nodes.Add(node);
			Form form=show(tree);
			try
			{
				TreeNode folder=tree.Nodes[0];
				// Checking the sub folder checks its parent folder and both of its children.
				folder.Nodes[0].Checked=true;
				Assert.True(folder.Checked);
				Assert.Equal("G.2", ((UITreeNode)folder.Nodes[0].Nodes[1]).id);
				Assert.True(folder.Nodes[0].Nodes[1].Checked);
				// Unchecking one child leaves the sub folder checked while its other child is
				// still checked.
				folder.Nodes[0].Nodes[0].Checked=false;
				Assert.True(folder.Nodes[0].Checked);
			}
			finally
			{
				form.Dispose();
			}
		}

		private static void mouse(Control a_control, string a_event, MouseButtons a_button, int a_x, int a_y)
		{
			// Calls a protected mouse handler such as OnMouseDown by name, with one click at the
			// given client point, to act out a drag without real input.
			a_control.GetType().GetMethod(a_event, BindingFlags.NonPublic|BindingFlags.Instance).Invoke(a_control, new object[] {new MouseEventArgs(a_button, 1, a_x, a_y, 0)});
		}

		[Fact]
		public void designerRecordsAMovedItemAndPutsItBack()
		{
			UIDesignerView designer=new UIDesignerView();
			UILabelDesignerItem label=new UILabelDesignerItem();
			label.Name="lblCode";
			label.SetBounds(10, 10, 80, 20);
			designer.getDesignerView().Controls.Add(label);
			Form form=show(designer);
			try
			{
				designer.initDraggingItem();
				mouse(label, "OnMouseDown", MouseButtons.Left, 5, 5);
				mouse(label, "OnMouseMove", MouseButtons.Left, 25, 15);
				mouse(label, "OnMouseUp", MouseButtons.Left, 25, 15);
				// Dragging from (5,5) to (25,15) moves the label by (20,10), from (10,10) to
				// (30,20).
				Assert.Equal(new Point(30, 20), label.Location);
				((Button)typeof(UIDesignerView).GetField("btnOK", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(designer)).PerformClick();
				// After OK, saveViewSettings writes each item's name, position, size, visibility
				// and other settings into these columns. The label is then moved and hidden, and
				// populateViewSettings must restore it.
				DataTable settings=new DataTable();
				foreach (string col in new string[] {"setting_name", "x", "y", "width", "height", "visible", "misc_setting"})
					settings.Columns.Add(col);
				designer.saveViewSettings(settings);
				label.SetBounds(0, 0, 10, 10);
				label.Visible=false;
				designer.populateViewSettings(settings);
				Assert.Equal(new Rectangle(30, 20, 80, 20), label.Bounds);
				Assert.True(label.Visible);
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void detailInputRefusesAKeyThatAnotherRowHolds()
		{
			UIDetailInputView view=new UIDetailInputView();
			DataTable t=new DataTable("t");
			t.Columns.Add("code");
			t.Columns.Add("line_no");
			t.Rows.Add("A", "1");
			view.dataSource=t;
			view.keyFields="code, line_no";
			view.initializeUI();
			DataRow row=t.NewRow();
			row["code"]="A";
			row["line_no"]="1";
			// The new row is never added to t, yet its code and line_no equal the existing row's
			// pair, so it is refused. Changing line_no to 2 makes the pair unique and the check
			// passes.
			Assert.Equal("Error.ValueAlreadyExists", Assert.Throws<AppException>(delegate { view.checkDuplicateKeyFields(row); }).getReskey());
			row["line_no"]="2";
			view.checkDuplicateKeyFields(row);
		}

		[Fact]
		public void captionButtonsGetAnOverlayAsWideAsThey()
		{
			Form owner=new Form();
			owner.Show();
			try
			{
				IUIFormButtonMenu menu=UIFormButtonMenu.GetInstance(owner);
				menu.Items.Add(new UIFormButton());
				menu.Items.Add(new UIFormButton());
				// The overlay is a form whose client width is one caption button per item, so two
				// items give twice CaptionButtonSize.Width.
				Assert.Equal(2*SystemInformation.CaptionButtonSize.Width, ((Form)menu).ClientSize.Width);
			}
			finally
			{
				owner.Dispose();
			}
		}

		[Fact]
		public void messageBoxInputGivesTheNumberTypedWithKForThousands()
		{
			UIViewMessageBoxInput view=new UIViewMessageBoxInput();
			Form form=show(view);
			try
			{
				view.inputDecimal=0;
				UINumericTextBox box=null;
				// Keeps the last UINumericTextBox among the view's direct child controls.
				foreach (Control control in view.Controls)
					if (control is UINumericTextBox) box=(UINumericTextBox)control;
				box.Text="2.5";
				// The handler is looked up on Control, so the call reaches the text box's
				// override. Pressing k after 2.5 multiplies by a thousand, giving 2500.
				typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic|BindingFlags.Instance).Invoke(box, new object[] {new KeyPressEventArgs('k')});
				Assert.Equal(2500m, view.inputDecimal);
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
