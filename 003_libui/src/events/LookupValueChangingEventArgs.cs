/*
 * Event data with the same shape as LookupValueChangedEventArgs: selectedRow holds the DataRow
 * passed in, which may be null.
 */
#region

using System;
using System.Data;

#endregion

namespace lib.ui.events
{
    /// <summary>
    ///     Summary description for LookupValueChangingEventArgs.
    /// </summary>
    public class LookupValueChangingEventArgs : EventArgs
    {
        public DataRow selectedRow = null;

        public LookupValueChangingEventArgs(DataRow a_row)
        {
            selectedRow = a_row;
        }
    }
}
