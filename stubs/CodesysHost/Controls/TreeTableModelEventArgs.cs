// Stand-in for the CODESYS host controls: tells which node of a tree-table model changed or was
// inserted, under which parent and at which index.
using System;

namespace _3S.CoDeSys.Controls.Controls
{
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode parent, int index, ITreeTableNode node)
        {
            this.Parent = parent;
            this.Index = index;
            this.Node = node;
        }

        public ITreeTableNode Parent { get; }

        public int Index { get; }

        public ITreeTableNode Node { get; }
    }
}
