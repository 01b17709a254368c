/*
 * The tree-table model behind the AddMapping dialog: the roots hang under an invisible sentinel,
 * and the dialog raises Changed or Inserted after it adds nodes so the view refreshes. With
 * showDefaultValue false, the default value column is left out of the view.
 */
using System;
using _3S.CoDeSys.Controls.Controls;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class ObjectDeviceMappingModel : ITreeTableModel
    {
        private static readonly string[] ColumnNames = { "Index", "Name", "Access Type", "Variable Type", "Default Value" };
        private readonly ObjectMappingTreeNode sentinel;

        public ObjectDeviceMappingModel(bool showDefaultValue)
        {
            this.ColumnCount = showDefaultValue ? ColumnNames.Length : ColumnNames.Length - 1;
            this.sentinel = new ObjectMappingTreeNode(this, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, null);
        }

        public event EventHandler<TreeTableModelEventArgs> Changed;

        public event EventHandler<TreeTableModelEventArgs> Inserted;

        public int ColumnCount { get; }

        public ITreeTableNode Sentinel => this.sentinel;

        public string GetColumnName(int column)
        {
            return ColumnNames[column];
        }

        public ITreeTableNode AddPdoRootNode(string index, string name, string accessType, string variableType, int bitLength, string defaultValue)
        {
            ObjectMappingTreeNode node = new ObjectMappingTreeNode(this, index, name, accessType, variableType, bitLength, defaultValue, null);
            this.sentinel.AddOmTreeChildNode(node);
            return node;
        }

        public ITreeTableNode AddPdoRootNode(string index, string name)
        {
            return this.AddPdoRootNode(index, name, string.Empty, string.Empty, 0, string.Empty);
        }

        public void RaiseChanged(TreeTableModelEventArgs e)
        {
            this.Changed?.Invoke(this, e);
        }

        public void RaiseInserted(TreeTableModelEventArgs e)
        {
            this.Inserted?.Invoke(this, e);
        }
    }
}
