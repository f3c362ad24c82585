using System.Collections;
using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// A menu item that carries the code of its function in id (empty for a folder). The copies
	/// that a menu merge makes of it stay UIMenuItems with the same id, and check() marks them
	/// all.
	/// </summary>
	public class UIMenuItem : MenuItem
	{
		public string id=null;
		private IList copies=new ArrayList();

		public UIMenuItem()
		{
		}

		public override MenuItem CloneMenu()
		{
			UIMenuItem item=new UIMenuItem();
			item.CloneMenu(this);
			item.id=id;
			copies.Add(item);
			return item;
		}

		/// <summary>
		/// Checks or unchecks this item and its copies.
		/// </summary>
		public void check(bool a_checked)
		{
			Checked=a_checked;
			foreach (UIMenuItem item in copies)
				item.check(a_checked);
		}
	}
}
