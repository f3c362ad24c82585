/*
 * Grid that takes part in the designer. Its mouse events are forwarded to a
 * UIDesignerItemMouseHandler built around an outline label, and initDraggingItem places that label
 * in the parent.
 */
#region

using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;

#endregion

namespace lib.ui.design
{
    public class UIDataGridDesignerItem : UIGrid, UIDesignerItem
    {
        private UILabel draggingItem = new UILabel();
        private UIDesignerItemMouseHandler mouseHandler = null;

        public UIDataGridDesignerItem()
        {
            mouseHandler = new UIDesignerItemMouseHandler(this, draggingItem);
            // The grid cannot be dragged to a new position, but the handler still receives its
            // events.
            mouseHandler.allowMoving = false;
        }

        public void initDraggingItem()
        {
            gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
            draggingItem.Visible = false;
            draggingItem.Text = "";
            draggingItem.Size = Size;
            draggingItem.Location = Location;
            draggingItem.BorderStyle = BorderStyle.FixedSingle;
            // Needs Parent set, so call this after the grid is added. The outline matches the
            // grid's bounds and sits on top of its siblings, hidden until the handler shows it.
            Parent.Controls.Add(draggingItem);
            draggingItem.BringToFront();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mouseHandler.OnMouseMove(e);
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Base handling runs before the handler on press and release; on move the handler runs
            // first.
            mouseHandler.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseHandler.OnMouseUp(e);
        }

        public void saveDesignerSetting(DataTable a_table) {}
    }
}
