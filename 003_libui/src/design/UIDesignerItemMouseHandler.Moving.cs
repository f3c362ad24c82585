using System.Windows.Forms;
using lib.ui.control;

namespace lib.ui.design
{
	public partial class UIDesignerItemMouseHandler
	{
		/// <summary>
		/// Handles the mouse for a_control, showing a_movingItem as its outline while it is
		/// dragged; the control can be moved and sized both ways until the item turns one off.
		/// </summary>
		public UIDesignerItemMouseHandler(Control a_control, UILabel a_movingItem)
		{
			control=a_control;
			movingItem=a_movingItem;
			allowMoving=true;
			allowSizingWidth=true;
			allowSizingHeight=true;
		}

		/// <summary>
		/// The outline takes the control's place and size, over the other items, and follows the
		/// mouse from where it was pressed.
		/// </summary>
		private void startMoveItem(MouseEventArgs e)
		{
			mouseDownLocation=e.Location;
			movingItem.Size=control.Size;
			movingItem.Location=control.Location;
			movingItem.BringToFront();
			isMovingItem=true;
		}
	}
}
