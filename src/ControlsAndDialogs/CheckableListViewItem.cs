/*
 * A list view row built from an array of cell strings that also carries per-row state: a parent
 * row, a bit total, a parameter, and read-only, checked-before and default-value flags.
 */
using System;
using System.Windows.Forms;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class CheckableListViewItem : System.Windows.Forms.ListViewItem
    {
        #region Construction
        public CheckableListViewItem(string[] itemList)
            : base(itemList)
        {
        }
        #endregion
        #region Properties
        public Boolean HasBeenChecked { get; set; }
        /// <summary>
        /// A null ParentItem marks a top-level row; the multi-column checked list view draws a
        /// checkbox and bold text only for such rows.
        /// </summary>
        public ListViewItem ParentItem { get; set; }
        public Int32 BitTotal { get; set; }
        public IParameter Parameter { get; set; }
        public Boolean ReadOnly { get; set; }
        public Boolean DefaultValuePresent { get; set; }
        #endregion
    }
}
