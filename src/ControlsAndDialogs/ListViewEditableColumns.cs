/*
 * Lets a list view edit its cells in place: each column whose Tag holds a Control uses that
 * control as its editor. A mouse-up over a cell of such a column, never the first, moves the
 * editor over the cell, fills it with the cell text and focuses it. Enter or leaving the editor
 * calls EndEditing, which raises SubItemEndEditing, writes the text back unless a handler cancels,
 * hides the editor and clears the edit fields. One editor control serves every row of its column
 * and is hooked to this list only while an edit is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class ListViewEditableColumns : ListView
    {
        public EventHandler<SubItemEditingEventArgs> SubItemClicked;

        public EventHandler<SubItemEditingEventArgs> SubItemBeginEditing;

        /// <summary>
        /// The subitem has been edited.
        /// </summary>
        public EventHandler<SubItemEditingEventArgs> SubItemEndEditing;

        /// <summary>
        /// State of the open edit; controlForEdit is null when no edit is open, and EndEditing
        /// tests that first.
        /// </summary>
        private Control controlForEdit;
        private ListViewItem itemUnderEdit;
        private int subItemUnderEditIndex;

        /// <summary>
        /// This method attempts to end editing the sub-item for the current list item. Editing may be cancelled by a handler.
        /// If editing is not cancelled the edited subitem will be updated. 
        /// </summary>
        /// <param name="editingAccepted">If set to false, no attempt is made to update the item being edited.</param>
        public void EndEditing(bool editingAccepted)
        {
            // If there is no valid control to edit, return
            if (controlForEdit == null)
            {
                return;
            }
            // With false, as sent by Escape, no handler is raised and the item keeps its text; the
            // editor is only closed.
            if (editingAccepted)
            {
                // Handlers may set Cancel to keep the old cell text; the text stored afterwards is
                // read from the editor again, not from DisplayText.
                var e = new SubItemEditingEventArgs(itemUnderEdit, subItemUnderEditIndex, controlForEdit.Text);

                if (SubItemEndEditing != null)
                {
                    SubItemEndEditing(this, e);
                }

                // Don't update the subitem if modification has been cancelled
                if (!e.Cancel)
                {
                    itemUnderEdit.SubItems[subItemUnderEditIndex].Text = controlForEdit.Text;
                }
            }

            // Unhooked before hiding, so the Leave raised when the focused editor is hidden does
            // not call EndEditing again.
            controlForEdit.Leave -= EditControlLeave;
            controlForEdit.KeyPress -= EditControlKeyPress;

            controlForEdit.Visible = false;
            controlForEdit.SendToBack();

            // Clearing these makes any later EndEditing call return at the first check until
            // StartEditing runs again.
            controlForEdit = null;
            itemUnderEdit = null;
            subItemUnderEditIndex = -1;
        }

        #region Private methods
        /// <summary>
        /// Returns the bounds of the specified (columns)subitem. The subitem is part of the 
        /// item at the provided index.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="subItem"></param>
        /// <returns></returns>
        private Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            if (subItem > Columns.Count)
            {
                throw new IndexOutOfRangeException("Sub item: " + subItem + " out of range");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The Entire bounds start at the row's left edge, which goes negative when the list is
            // scrolled sideways.
            Rectangle subItemRect = item.GetBounds(ItemBoundsPortion.Entire);

            int subItemX = subItemRect.Left;

            // Calculate left edge of subitem
            for (int col = 0; col < subItem; col++)
            {
                subItemX += Columns[col].Width;
            }

            return new Rectangle(subItemX, subItemRect.Top,
                                 Columns[subItem].Width, subItemRect.Height);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Runs after the base handler so that SelectedItems already reflects this click.
            EditSubItem();
        }

        private void EditSubItem()
        {
            // If there isn't a list item to edit
            if (SelectedItems.Count <= 0)
            {
                return;
            }

            Point clickPoint = PointToClient(MousePosition);

            ListViewHitTestInfo info = HitTest(clickPoint);

            if (info.Item == null)
            {
                return;
            }

            // IndexOf gives -1 when the hit test found no sub item and 0 for the first column;
            // both are rejected, so the first column is never edited.
            int subItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
            if (subItemIndex <= 0)
            {
                return;
            }

            // Check tag is not null
            if (Columns[subItemIndex].Tag == null)
            {
                return;
            }

            // A column without a Control in its Tag is read-only.
            var tag = Columns[subItemIndex].Tag as Control;

            if (tag == null)
            {
                return;
            }

            // The clicked row is edited, which need not be the first selected one.
            StartEditing(tag, info.Item, subItemIndex);
        }

        /// <summary>
        /// Begins the editing of a sub item of a list item by displaying an in-place edit
        /// control over the sub item.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <param name="subItemIndex"></param>
        private void StartEditing(Control control, ListViewItem item, int subItemIndex)
        {
            Rectangle subItemRect = GetSubItemBounds(item, subItemIndex);

            // Clips the cell to the visible width: X -30 with width 100 becomes X 0, width 70; X
            // 250 with width 100 in a 300-wide list becomes width 50.
            if (subItemRect.X < 0)
            {
                subItemRect.Width += subItemRect.X;
                subItemRect.X = 0;
            }

            if (subItemRect.X + subItemRect.Width > Width)
            {
                subItemRect.Width = Width - subItemRect.Left;
            }

            // Subitem bounds are relative to the location of the ListView!
            subItemRect.Offset(Left, Top);

            var point = new Point(0, 0);
            // The two screen origins convert from the list view's parent coordinates to the
            // editor's parent coordinates: origins at (100,200) and (90,150) shift the rectangle
            // by (10,50).
            var screen = Parent.PointToScreen(point);
            var localScreen = control.Parent.PointToScreen(point);

            var widthDifference = screen.X - localScreen.X;
            var heightDifference = screen.Y - localScreen.Y;

            subItemRect.Offset(widthDifference, heightDifference);

            // Position and show editing control
            control.Bounds = subItemRect;

            control.Text = item.SubItems[subItemIndex].Text;
            control.Visible = true;
            control.BringToFront();
            // Focusing the editor makes a later click elsewhere raise Leave, which commits the
            // edit.
            control.Focus();

            // Handlers are added on every start and removed in EndEditing, so they do not pile up
            // on the shared editor.
            controlForEdit = control;
            controlForEdit.Leave += EditControlLeave;
            controlForEdit.KeyPress += EditControlKeyPress;

            itemUnderEdit = item;
            subItemUnderEditIndex = subItemIndex;
        }

        /// <summary>
        /// This method handles key presses in the inline editing control. Enter and escape are special cased.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditControlKeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;

            // if keyChar is a carriage return '\r', then accept the editing control text and break out.
            switch (keyChar)
            {
                // Enter key - accept changes
                // carriage return
                case '\r':
                    EndEditing(true);
                    break;
                // escape key - cancel changes
                case (char)Keys.Escape:
                    EndEditing(false);
                    break;
            }
        }

        /// <summary>
        /// This method just calls EndEditing to commit the change in the cell editor's text to the underlying cell.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditControlLeave(object sender, EventArgs e)
        {
            // Moving focus away always counts as accepting the edit.
            EndEditing(true);
        }
        #endregion
    }
}
