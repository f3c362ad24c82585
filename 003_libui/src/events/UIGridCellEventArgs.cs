/*
 * Carries the grid column style a cell event refers to, plus a Cancel flag that starts false.
 */
#region

using System;
using lib.ui.control;

#endregion

namespace lib.ui.events
{
    public class UIGridCellEventArgs : EventArgs
    {
        public UIGridColumnStyle column = null;
        public bool Cancel = false;

        public UIGridCellEventArgs(UIGridColumnStyle a_col)
        {
            column = a_col;
        }
    }
}
