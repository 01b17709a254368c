// Stand-in for the CODESYS host controls: a row of a TreeTableView, showing one model node.
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.CoDeSys.Controls.Controls
{
    /// <summary>
    /// Index is looked up in the shared siblings list on each read, so it follows later inserts.
    /// </summary>
    public class TreeTableViewNode
    {
        private readonly List<TreeTableViewNode> siblings;

        internal TreeTableViewNode(TreeTableViewNode parent, List<TreeTableViewNode> siblings, ITreeTableNode modelNode)
        {
            this.Parent = parent;
            this.siblings = siblings;
            this.ModelNode = modelNode;
        }

        public int Index => this.siblings.IndexOf(this);

        internal TreeTableViewNode Parent { get; }

        internal ITreeTableNode ModelNode { get; }

        internal List<TreeTableViewNode> Children { get; } = new List<TreeTableViewNode>();

        internal ListViewItem Item { get; set; }
    }
}
