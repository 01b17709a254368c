/*
 * Event data for in-place cell editing: the row, the column index of the edited cell, the edited
 * text, and a Cancel flag a handler may set.
 */
using System;
using System.Windows.Forms;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    /// <summary>
    /// This supplies the event handler of the list view with details of the list view item and subitem being edited.
    /// </summary>
    public class SubItemEditingEventArgs : EventArgs
    {
        public SubItemEditingEventArgs(ListViewItem item, int subItem, string displayText = "", bool cancel = false)
        {
            SubItem = subItem;
            Item = item;
            DisplayText = displayText;
            Cancel = cancel;
        }
        public int SubItem { get; private set; }
        public ListViewItem Item { get; private set; }
        /// <summary>
        /// EndEditing reads Cancel after raising SubItemEndEditing and keeps the old cell text when
        /// it is true.
        /// </summary>
        public bool Cancel { get; set; }
        public string DisplayText { get; set; }
    }
}
