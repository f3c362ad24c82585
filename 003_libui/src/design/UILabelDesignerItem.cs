/*
 * Label used as a designer item. It forwards mouse events, after its own base handling, to a
 * UIDesignerItemMouseHandler with height sizing switched off. initDraggingItem sets up the outline
 * the handler moves.
 */
#region

using System.Windows.Forms;
using lib.ui.control;

#endregion

namespace lib.ui.design
{
    public class UILabelDesignerItem : UILabel, UIDesignerItem
    {
        private UILabel draggingItem = new UILabel();
        private UIDesignerItemMouseHandler mouseHandler = null;

        public UILabelDesignerItem()
        {
            mouseHandler = new UIDesignerItemMouseHandler(this, draggingItem);
            // Set after the handler is built, so this label's handler never treats its bottom edge
            // as a sizing zone.
            mouseHandler.allowSizingHeight = false;
        }

        public void initDraggingItem()
        {
            draggingItem.Visible = false;
            draggingItem.Text = "";
            draggingItem.Size = Size;
            draggingItem.Location = Location;
            draggingItem.BorderStyle = BorderStyle.FixedSingle;
            // Parent must be set before this call. The hidden outline is added beside the label
            // and brought to front so that it draws over its siblings.
            Parent.Controls.Add(draggingItem);
            draggingItem.BringToFront();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mouseHandler.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mouseHandler.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseHandler.OnMouseUp(e);
        }
    }
}
