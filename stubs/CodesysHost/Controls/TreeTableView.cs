// Stand-in for the CODESYS host control TreeTableView: a details list view that shows the nodes of
// an ITreeTableModel as rows, children indented below their parent, one column per model column.
// It refreshes when the model raises Changed (all rows) or Inserted (the new node's rows).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace _3S.CoDeSys.Controls.Controls
{
    /// <summary>
    /// Keeps a flat ListView whose rows mirror the model tree depth-first, and each item's Tag
    /// points back to its TreeTableViewNode. Depth shows only as leading spaces in the first
    /// column, Indent/4 per level, so with Indent 20 a node two levels down gets 10 spaces. Changed
    /// rebuilds every row. Inserted finds the parent's row and puts the new subtree before the
    /// sibling now at that index, or else after the parent's last descendant. Flags such as
    /// ShowLines, ReadOnly or ToggleOnDblClk are only stored and never read here.
    /// </summary>
    public class TreeTableView : ListView
    {
        private readonly List<TreeTableViewNode> roots = new List<TreeTableViewNode>();
        private ITreeTableModel model;

        public TreeTableView()
        {
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
        }

        public event EventHandler SelectionChanged;

        public bool AutoRestoreSelection { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool ImmediateEdit { get; set; }

        public int Indent { get; set; } = 20;

        public bool KeepColumnWidthsAdjusted { get; set; }

        public bool NoSearchStrings { get; set; }

        public bool OnlyWhenFocused { get; set; }

        public bool OpenEditOnDblClk { get; set; }

        public bool ReadOnly { get; set; }

        public bool ShowLines { get; set; }

        public bool ShowPlusMinus { get; set; }

        public bool ShowRootLines { get; set; }

        public bool ToggleOnDblClk { get; set; }

        public ITreeTableModel Model
        {
            get { return this.model; }
            set
            {
                if (this.model != null)
                {
                    this.model.Changed -= this.ModelChanged;
                    this.model.Inserted -= this.ModelInserted;
                }

                this.model = value;
                this.Columns.Clear();
                if (value != null)
                {
                    value.Changed += this.ModelChanged;
                    value.Inserted += this.ModelInserted;
                    for (int i = 0; i < value.ColumnCount; i++)
                    {
                        this.Columns.Add(value.GetColumnName(i));
                    }
                }

                this.ModelChanged(this, EventArgs.Empty);
            }
        }

        public ReadOnlyCollection<TreeTableViewNode> Nodes => this.roots.AsReadOnly();

        public ReadOnlyCollection<TreeTableViewNode> SelectedNodes =>
            this.SelectedItems.Cast<ListViewItem>().Select(item => (TreeTableViewNode)item.Tag).ToList().AsReadOnly();

        public ITreeTableNode GetModelNode(TreeTableViewNode node)
        {
            return node.ModelNode;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            this.SelectionChanged?.Invoke(this, e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.AdjustColumnWidths();
        }

        private void ModelChanged(object sender, EventArgs e)
        {
            this.BeginUpdate();
            this.Items.Clear();
            this.roots.Clear();
            for (int i = 0; this.model != null && i < this.model.Sentinel.ChildCount; i++)
            {
                this.AddRows(null, this.model.Sentinel.GetChild(i), i, this.Items.Count);
            }

            this.EndUpdate();
            this.AdjustColumnWidths();
        }

        private void ModelInserted(object sender, TreeTableModelEventArgs e)
        {
            TreeTableViewNode parent = this.Items.Cast<ListViewItem>().Select(item => (TreeTableViewNode)item.Tag)
                .FirstOrDefault(node => node.ModelNode == e.Parent);
            List<TreeTableViewNode> siblings = parent == null ? this.roots : parent.Children;
            int position = this.Items.Count;
            if (e.Index < siblings.Count)
            {
                position = siblings[e.Index].Item.Index;
            }
            else if (parent != null)
            {
                TreeTableViewNode last = parent;
                while (last.Children.Count > 0)
                {
                    last = last.Children[last.Children.Count - 1];
                }

                position = last.Item.Index + 1;
            }

            this.BeginUpdate();
            this.AddRows(parent, e.Node, e.Index, position);
            this.EndUpdate();
            this.AdjustColumnWidths();
        }

        // Adds the row of modelNode at position and the rows of its children below it; returns the
        // position after the last added row.
        private int AddRows(TreeTableViewNode parent, ITreeTableNode modelNode, int index, int position)
        {
            List<TreeTableViewNode> siblings = parent == null ? this.roots : parent.Children;
            TreeTableViewNode node = new TreeTableViewNode(parent, siblings, modelNode);
            siblings.Insert(index, node);

            int depth = 0;
            for (TreeTableViewNode p = parent; p != null; p = p.Parent)
            {
                depth++;
            }

            string[] texts = Enumerable.Range(0, this.Columns.Count).Select(column => Convert.ToString(modelNode.GetValue(column))).ToArray();
            if (texts.Length > 0)
            {
                texts[0] = new string(' ', depth * this.Indent / 4) + texts[0];
            }

            node.Item = new ListViewItem(texts) { Tag = node };
            this.Items.Insert(position++, node.Item);
            for (int i = 0; i < modelNode.ChildCount; i++)
            {
                position = this.AddRows(node, modelNode.GetChild(i), i, position);
            }

            return position;
        }

        private void AdjustColumnWidths()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }

            foreach (ColumnHeader column in this.Columns)
            {
                column.Width = this.Items.Cast<ListViewItem>().Select(item => item.SubItems[column.Index].Text).Append(column.Text)
                    .Max(text => TextRenderer.MeasureText(text, this.Font).Width) + 12;
            }
        }
    }
}
