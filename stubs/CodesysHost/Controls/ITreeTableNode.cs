// Stand-in for the CODESYS host controls: a node of a tree-table model.
namespace _3S.CoDeSys.Controls.Controls
{
    public interface ITreeTableNode
    {
        ITreeTableNode Parent { get; }

        int ChildCount { get; }

        ITreeTableNode GetChild(int index);

        object GetValue(int column);
    }
}
