/*
 * Event data carrying the DataRow selected in a lookup; selectedRow holds the constructor's
 * argument and may be null.
 */
#region

using System;
using System.Data;

#endregion

namespace lib.ui.events
{
    /// <summary>
    ///     Summary description for lookupValueChangedEventArgs.
    /// </summary>
    public class LookupValueChangedEventArgs : EventArgs
    {
        public DataRow selectedRow = null;

        public LookupValueChangedEventArgs(DataRow a_row)
        {
            selectedRow = a_row;
        }
    }
}
