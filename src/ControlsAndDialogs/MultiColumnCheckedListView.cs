using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Controls.Common;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    /// <summary>
    /// A listview which allows not only a Checked State display for the first columns, but also for all custom added columns.
    /// </summary>
    public class MultiColumnCheckedListView : ListView
    {
        #region Fields 

        public EventHandler<ItemCheckEventArgs> ItemCheckedStatusChanged;

        private bool readOnly;

        private Control controlForEdit;
        private ListViewItem itemUnderEdit;
        private int subItemUnderEditIndex;

        public EventHandler<SubItemEditingEventArgs> SubItemClicked;

        public EventHandler<SubItemEditingEventArgs> SubItemBeginEditing;

        /// <summary>
        /// The subitem has been edited.
        /// </summary>
        public EventHandler<SubItemEditingEventArgs> SubItemEndEditing;

        #endregion 

        #region Construction
        public MultiColumnCheckedListView()
        {
            View = View.Details;
            OwnerDraw = false;
            EditingSubListitem = false;

            DrawColumnHeader += MultiColumnCheckedListViewDrawColumnHeader;

            // Reduce Flickering
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        
        #endregion
         
        #region Private Fields
        private Dictionary<MenuItem, bool> menuItemEnabledState = new Dictionary<MenuItem, bool>();
        private List<int> disabledIndices = new List<int>();
        private int previouslySelectedIndex = -1;
        #endregion
        #region Properties
        /// <summary>
        /// Specifies if the CheckStateChanged shouldbe invoked on MouseClick, or only on DoubleClick
        /// </summary>
        public bool CheckOnClick { get; set; }

        public bool EditingSubListitem { get; set; }
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                // disable context menu if read only
                if (ContextMenu != null)
                {
                    foreach (var menuItem in ContextMenu.MenuItems.Cast<MenuItem>())
                    {
                        if (value)
                        {
                            if (!menuItemEnabledState.ContainsKey(menuItem))
                            {
                                menuItemEnabledState.Add(menuItem, menuItem.Enabled);
                                menuItem.Enabled = false;
                            }
                        }
                        else
                        {
                            bool enabledState;
                            if (menuItemEnabledState.TryGetValue(menuItem, out enabledState))
                            {
                                menuItemEnabledState.Remove(menuItem);
                                menuItem.Enabled = enabledState;
                            }
                        }
                    }
                }
                readOnly = value;
            }
        }
        public IEnumerable<int> DisabledIndices
        {
            get
            {
                return disabledIndices;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// This method ends editing the sub-item for the current list item and updates the edited subitem.
        /// </summary>
        /// <param name="editingAccepted">If set to false, no attempt is made to update the item being edited.</param>
        public void EndEditing(bool editingAccepted)
        {
            // If there is no valid control to edit, return
            if (controlForEdit == null)
            {
                return;
            }
            // if the editing is not accepted, the item keeps its text and the editor is only closed
            if (editingAccepted)
            {
                itemUnderEdit.SubItems[subItemUnderEditIndex].Text = controlForEdit.Text;

                var e = new SubItemEditingEventArgs(itemUnderEdit, subItemUnderEditIndex, controlForEdit.Text);

                if (SubItemEndEditing != null)
                {
                    SubItemEndEditing(this, e);
                }
            }

            controlForEdit.Leave -= EditControlLeave;
            controlForEdit.KeyPress -= EditControlKeyPress;

            controlForEdit.Visible = false;
            controlForEdit.SendToBack();

            controlForEdit = null;
            itemUnderEdit = null;
            subItemUnderEditIndex = -1;
        }

        public bool IndexIsDisabled(int index)
        {
            return disabledIndices.Contains(index);
        }
        public void SetIndexDisabledState(int index, bool disabled)
        {
            if (disabled)
            {
                if (!disabledIndices.Contains(index))
                {
                    disabledIndices.Add(index);
                }
            }
            else
            {
                disabledIndices.Remove(index);
            }
            Invalidate(ClientRectangle);
        }
        #endregion
        #region Protected methods

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // enter
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }

            if (e.KeyCode == Keys.Up)
            {
                // up arrow
                Invalidate(ClientRectangle);
            }

            base.OnKeyDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (View == View.Details || View == View.List)
            {
                if (TopItem != null)
                {
                    // Fill client area using backgroundcolor of control
                    using (var backGroundBrush = new SolidBrush(BackColor))
                    {
                        e.Graphics.FillRectangle(backGroundBrush, e.ClipRectangle);
                    }

                    // determine index of top item based on clip rectangle
                    var topIndex = TopItem.Bounds.Height == 0 ? 0 : e.ClipRectangle.Y / TopItem.Bounds.Height + TopItem.Index - 2;
                    if (topIndex < 0)
                    {
                        topIndex = 0;
                    }

                    // determine how many items to redraw and redraw them
                    var clipItemCount = TopItem.Bounds.Height == 0 ? 1 : e.ClipRectangle.Height / TopItem.Bounds.Height + 1;
                    for (var i = 0; i < clipItemCount && topIndex + i < Items.Count; i++)
                    {
                        var item = Items[topIndex + i];
                        var itemState = new ListViewItemStates();
                        if (item.Selected)
                        {
                            itemState |= ListViewItemStates.Selected;
                        }
                        if (item.Checked)
                        {
                            itemState |= ListViewItemStates.Checked;
                        }
                        var eventArgs = new DrawListViewItemEventArgs(e.Graphics, item, item.Bounds, item.Index, itemState);

                        // redraw item
                        RedrawItem(item, eventArgs);
                    }
                }
            }
            base.OnPaint(e);
            DrawColumnGridLines(e);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (disabledIndices.Contains(ice.Index))
            {
                ice.NewValue = ice.CurrentValue;
            }
            else
            {
                base.OnItemCheck(ice);
            }
            
            Invalidate(ClientRectangle);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (SelectedIndices.Count <= 0)
            {
                return;
            }

            var index = SelectedIndices[0];
            if (CheckOnClick || previouslySelectedIndex == index)
            {
                if (!readOnly && Items[index] is CheckableListViewItem)
                {
                    if (ClickedInCheck())
                    {
                        var oldValue = Items[index].Checked ? CheckState.Checked : CheckState.Unchecked;
                        var newValue = oldValue == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
                        var changedEvent = new ItemCheckEventArgs(index, newValue, oldValue);
                        OnItemCheck(changedEvent);
                        Items[index].Checked = changedEvent.NewValue == CheckState.Checked;
                    }
                }
            }
            previouslySelectedIndex = index;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (readOnly)
            {
                return;
            }
            base.OnDoubleClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (readOnly)
            {
                return;
            }
            base.OnMouseDoubleClick(e);
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Lets the column headers be drawn with the default drawing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void MultiColumnCheckedListViewDrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }
        private bool ClickedInCheck()
        {
            var mousePoint = PointToClient(MousePosition);

            var info = HitTest(mousePoint);

            if (info.Item == null)
            {
                return false;
            }

            var subItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
            if (subItemIndex != 0)
            {
                return false;
            }

            return mousePoint.X <= 15;
        }
        private void DrawColumnGridLines(PaintEventArgs e)
        {
            if (!GridLines || Columns.Count <= 0)
            {
                return;
            }

            // draw gridlines for CheckBox colums
            var left = 0;
            for (var columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
            {
                var width = Columns[columnIndex].Width;
                var rectangle = new Rectangle(left, e.ClipRectangle.Y, width - 1, e.ClipRectangle.Height);
                using (var pen = new Pen(SystemBrushes.Control))
                {
                    e.Graphics.DrawLine(pen, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
                }
                left += width;
            }
        }
        private void RedrawItem(ListViewItem item, DrawListViewItemEventArgs e)
        {
            // Create a useful rectangle for drawing this item 
            DrawFilledRectangle(item, e);

            // Draw available text for each column
            var firstColumnStringBoundaries = DrawStringBoundaries(e);
            CalculateAndDrawString(item, e, firstColumnStringBoundaries);

            // Draw a checkbox for parent items
            var buttonState = ButtonState.Flat;
            if (item.Checked)
            {
                buttonState |= ButtonState.Checked;
            }
            if (readOnly)
            {
                buttonState |= ButtonState.Inactive;
            }
            var checkableListItem = item as CheckableListViewItem;
            if (checkableListItem != null && (checkableListItem.ParentItem == null))
            {
                var checkBoxRectangle = new Rectangle(
                    e.Bounds.Left,
                    e.Bounds.Top,
                    15,
                    15);
                ControlPaint.DrawCheckBox(e.Graphics, checkBoxRectangle, buttonState);
            }

            // If item is focused, draw focus rectangle in text portion
            if ((e.State & ListViewItemStates.Focused) == 0)
            {
                return;
            }
            ControlPaint.DrawFocusRectangle(e.Graphics, firstColumnStringBoundaries);
        }
        private void CalculateAndDrawString(ListViewItem item, DrawListViewItemEventArgs e, Rectangle stringBoundaries)
        {
            // Keep track of left edge of column being written
            var left = stringBoundaries.X;
            var top = stringBoundaries.Y;
            // iterate through the columngs, and draw in the column sub-item cell
            for (var i = 0; i < item.SubItems.Count && i < Columns.Count; i++)
            {
                var stringAlignment = StringAlignment.Near;
                int width;
                try
                {
                    stringAlignment = DetermineStringAlignment(i);
                    width = Columns[i].Width;
                    if (i == 0)
                    {
                        width = width - 15 - 1; // checkbox width plus 1 pixel for padding
                    }
                }
                catch
                {
                    width = 100;
                }

                // Recalculate bounding box for successive columns
                var rectangle = new Rectangle(
                    left + 1,
                    top, width - 1,
                    Font.Height);
                DrawStringInRectangle(item, e, i, stringAlignment, rectangle);

                // Increment left edge by column width, in preparation for next column
                left += width;
            }
        }

        private void DrawStringInRectangle(ListViewItem item, DrawListViewItemEventArgs e, int i, StringAlignment stringAlignment, Rectangle rectangle)
        {
            // Store string to draw
            var itemString = item.SubItems[i].Text;

            // Set string color, disabled if the whole list is readonly or the item is disabled
            var storedColor = disabledIndices.Contains(item.Index) ? ControlPaint.LightLight(SystemColors.ControlText) : SystemColors.ControlText;
            using (var sb = readOnly
                ? new SolidBrush(ControlPaint.LightLight(storedColor))
                : new SolidBrush(storedColor))
            {
                var checkableItem = item as CheckableListViewItem;
                if (!(item is CheckableListViewItem))
                {
                    throw new ArgumentNullException("item", "Item is not a checkable list view item");
                }
                // Use bold for parent items
                var useBoldID = checkableItem.ParentItem == null && Columns.Count > 1;
                // Create font, using bold style if parent name should be bold
                var font = useBoldID ? new Font(Font.FontFamily, Font.Size, FontStyle.Bold) : Font;

                if (stringAlignment == StringAlignment.Near)
                {
                    e.Graphics.DrawString(itemString, font, sb, rectangle);
                }
                else
                {
                    // Need to draw the string according to the alignment specified
                    using (var format = new StringFormat { Alignment = stringAlignment })
                    {
                        e.Graphics.DrawString(itemString, font, sb, rectangle, format);
                    }
                }
                if (useBoldID)
                {
                    font.Dispose();
                }
            }
        }

        private StringAlignment DetermineStringAlignment(int index)
        {
            // Determinne string alignment
            var stringAlignment = StringAlignment.Near;
            switch (Columns[index].TextAlign)
            {
                case HorizontalAlignment.Left:
                    stringAlignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Right:
                    stringAlignment = StringAlignment.Far;
                    break;
                case HorizontalAlignment.Center:
                    stringAlignment = StringAlignment.Center;
                    break;
            }
            return stringAlignment;
        }

        private static Rectangle DrawStringBoundaries(DrawListViewItemEventArgs e)
        {
            // Create Rectangle for checkbox as well as for first column
            var checkBoxRectangle = new Rectangle(
                e.Bounds.Left,
                e.Bounds.Top,
                15,
                15);
            checkBoxRectangle.Inflate(-1, -1);

            var firstColumnRectangle = new Rectangle(
                checkBoxRectangle.Right,
                e.Bounds.Top,
                e.Bounds.Width - checkBoxRectangle.Width - 1,
                e.Bounds.Height);

            // If the item is selected, then we need to fill the rectangle with the standard one from VisualStudio
            if ((e.State & ListViewItemStates.Selected) == 0)
            {
                return firstColumnRectangle;
            }
            using (var selectionBrush = new SolidBrush(ColorHelper.GetVSNetSelectionColor()))
            {
                using (var selectionPen = new Pen(SystemColors.Highlight))
                {
                    e.Graphics.FillRectangle(selectionBrush, firstColumnRectangle);
                    e.Graphics.DrawRectangle(selectionPen, firstColumnRectangle.X, firstColumnRectangle.Y, firstColumnRectangle.Width - 1, firstColumnRectangle.Height - 1);
                }
            }
            return firstColumnRectangle;
        }

        private void DrawFilledRectangle(ListViewItem item, DrawListViewItemEventArgs e)
        {
            var switchColours = false;
            var rowRectangle = new Rectangle(e.Bounds.Location, e.Bounds.Size );
            var hasChildren = false;
            if (Columns.Count > 1) // not needed if only one column
            for (var i = 0; i < item.Index; i++)
            {
                if (Items[i].SubItems.Count == 1)
                {
                    hasChildren = true;
                    switchColours = !switchColours;
                }
            }

            if (!hasChildren)
            {
                switchColours = (item.Index)%2 == 0;
            }
            var brush = switchColours ? SystemBrushes.Window : SystemBrushes.Control;
            e.Graphics.FillRectangle(brush, rowRectangle);
        }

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

            var subItemRect = item.GetBounds(ItemBoundsPortion.Entire);

            var subItemX = subItemRect.Left;

            // Calculate left edge of subitem
            for (var col = 0; col < subItem; col++)
            {
                subItemX += Columns[col].Width;
            }

            return new Rectangle(subItemX, subItemRect.Top,
                                 Columns[subItem].Width, subItemRect.Height);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!readOnly)
            {
                EditSubItem();
            }
        }
        private void EditSubItem()
        {
            // If there isn't a list item to edit
            if (SelectedItems.Count <= 0)
            {
                Invalidate();
                return;
            }

            // Get current selected item
            var item = SelectedItems[0];

            var clickPoint = PointToClient(MousePosition);

            var info = HitTest(clickPoint);

            if (info.Item == null)
            {
                return;
            }

            var subItemIndex = info.Item.SubItems.IndexOf(info.SubItem);
            if (subItemIndex <= 0)
            {
                return;
            }

            // Check tag is not null
            if (Columns[subItemIndex].Tag == null)
            {
                return;
            }

            var tag = Columns[subItemIndex].Tag as Control;

            if (tag == null)
            {
                return;
            }

            // Need to check if a list can be edited with a combo control.
            // Lists under a parent item should not be editable.
            if (tag is ComboBox)
            {
                var listItem = (CheckableListViewItem)item;
                if (listItem.ParentItem != null)
                {
                    // It is a sub-item in a combo, so do not edit
                    return;
                }
            }

            StartEditing(tag, item, subItemIndex);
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
            var subItemRect = GetSubItemBounds(item, subItemIndex);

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
            control.Focus();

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
            var keyChar = e.KeyChar;
            // if keyChar is a carriage return '\r', then accept the editing control text and break out.
            switch (keyChar)
            {
                // Enter key - accept changes
                // carriage return
                case '\r':
                    EndEditing(true);
                    break;
                // Escape key - cancel changes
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
            EndEditing(true);
        }
        #endregion
    }
}
