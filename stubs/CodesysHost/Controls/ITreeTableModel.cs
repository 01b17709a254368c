// Stand-in for the CODESYS host controls: the model shown by a TreeTableView. The children of
// Sentinel are the roots; Changed and Inserted tell the view to refresh.
using System;

namespace _3S.CoDeSys.Controls.Controls
{
    public interface ITreeTableModel
    {
        event EventHandler<TreeTableModelEventArgs> Changed;

        event EventHandler<TreeTableModelEventArgs> Inserted;

        int ColumnCount { get; }

        ITreeTableNode Sentinel { get; }

        string GetColumnName(int column);

        void RaiseChanged(TreeTableModelEventArgs e);

        void RaiseInserted(TreeTableModelEventArgs e);
    }
}
