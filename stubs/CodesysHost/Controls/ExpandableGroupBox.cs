// Stand-in for the CODESYS host control ExpandableGroupBox: a group box that, when collapsible,
// folds down to its header on a click on the header and back to ExpandedHeight.
using System.Windows.Forms;

namespace _3S.CoDeSys.Controls.Controls
{
    public class ExpandableGroupBox : GroupBox
    {
        private readonly ToolTip headerToolTip = new ToolTip();
        private bool collapsed;

        public bool Collapsible { get; set; }

        public int ExpandedHeight { get; set; }

        public string HeaderTooltip
        {
            get { return this.headerToolTip.GetToolTip(this); }
            set { this.headerToolTip.SetToolTip(this, value); }
        }

        public bool Collapsed
        {
            get { return this.collapsed; }
            set
            {
                this.collapsed = value;
                this.Height = value ? this.Font.Height + 4 : this.ExpandedHeight;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (this.Collapsible && e.Y <= this.Font.Height)
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.headerToolTip.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
