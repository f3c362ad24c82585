/*
 * Shared mouse logic for designer items: it turns press, move and release on a control into
 * resizing from the right or bottom edge, or moving through an outline label. OnMouseDown picks
 * the mode from where the press lands and the allow flags. OnMouseMove either updates the cursor
 * or applies the drag. OnMouseUp commits a move and clears the sizing flags. The owning control
 * must forward the events in down, move, up order.
 */
#region

using System.Windows.Forms;
using System.Drawing;
using lib.ui.control;

#endregion

namespace lib.ui.design
{
    public partial class UIDesignerItemMouseHandler
    {
        private Control control;
        /// <summary>
        /// Outline label shown during a move; its final position becomes the control's Location on
        /// release.
        /// </summary>
        private UILabel movingItem;
        /// <summary>
        /// Subtracted from the pointer in OnMouseMove as the drag offset.
        /// </summary>
        private Point mouseDownLocation;
        private bool isMovingItem;

        private bool isSizingWidth = false;
        private bool isSizingHeight = false;

        public bool allowSizingHeight = false;
        public bool allowSizingWidth = false;
        public bool allowMoving = false;

        private bool isHeightSizing(MouseEventArgs e)
        {
            // The edge zone is 5 pixels wide: for a height of 100, a Y of 95 or more counts as the
            // bottom edge.
            return e.Y >= control.Size.Height - 5;
        }

        private bool isWidthSizing(MouseEventArgs e)
        {
            return e.X >= control.Size.Width - 5;
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (allowSizingHeight)
                    isSizingHeight = isHeightSizing(e);
                if (allowSizingWidth)
                    isSizingWidth = isWidthSizing(e);
                // Sizing wins over moving when the press lands in an edge zone.
                if (allowMoving && !isSizingHeight && !isSizingWidth)
                    startMoveItem(e);
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (isMovingItem)
                {
                    control.Location = new Point(movingItem.Location.X, movingItem.Location.Y);
                    movingItem.Visible = false;
                    isMovingItem = false;
                }
                // Cleared on every left release so that the next press decides the mode afresh.
                isSizingHeight = false;
                isSizingWidth = false;
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            var sizingHeight = isHeightSizing(e);
            var sizingWidth = isWidthSizing(e);
            // With no button held only the cursor changes, showing which edge can be grabbed; the
            // corner cursor needs both kinds of sizing to be allowed.
            if (e.Button == MouseButtons.None)
            {
                if (allowSizingHeight && allowSizingWidth && sizingHeight && sizingWidth)
                    control.Cursor = Cursors.SizeNWSE;
                else if (allowSizingWidth && sizingWidth)
                    control.Cursor = Cursors.SizeWE;
                else if (allowSizingHeight && sizingHeight)
                    control.Cursor = Cursors.SizeNS;
                else
                    control.Cursor = Cursors.Default;
            }
            if (e.Button == MouseButtons.Left)
            {
                if (isMovingItem)
                {
                    // Example: a control at (100,50) with offset (10,10) and the mouse at (30,25)
                    // puts the outline at (120,65). The control itself moves only on release.
                    movingItem.Location = new Point(control.Location.X + e.X - mouseDownLocation.X,
                                                    control.Location.Y + e.Y - mouseDownLocation.Y);

                    movingItem.Visible = true;
                }
                else if (isSizingHeight && isSizingWidth)
                {
                    // Mouse coordinates are relative to the control, so the new size equals the
                    // pointer position: dragging to X 150 makes the width 150.
                    control.Size = new Size(e.X, e.Y);
                    control.Cursor = Cursors.SizeNWSE;
                }
                else if (isSizingHeight)
                {
                    control.Size = new Size(control.Size.Width, e.Y);
                    control.Cursor = Cursors.SizeNS;
                }
                else if (isSizingWidth)
                {
                    control.Size = new Size(e.X, control.Size.Height);
                    control.Cursor = Cursors.SizeWE;
                }
            }
        }
    }
}
