/*
 * A node of the AddMapping tree: its column values (index or subindex label, name, access type,
 * variable type, default value), its bit length and backing parameter, and its child nodes. Nodes
 * added under the model's sentinel are roots and have no Parent.
 */
using System.Collections.Generic;
using _3S.CoDeSys.Controls.Controls;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class ObjectMappingTreeNode : ITreeTableNode
    {
        private readonly ObjectDeviceMappingModel model;
        private readonly object[] values;
        private readonly List<ObjectMappingTreeNode> children = new List<ObjectMappingTreeNode>();

        public ObjectMappingTreeNode(ObjectDeviceMappingModel model, string indexOrSubIndexLabel, string name, string accessType,
            string variableType, int bitLength, string defaultValue, IParameter parameter)
        {
            this.model = model;
            this.values = new object[] { indexOrSubIndexLabel, name, accessType, variableType, defaultValue };
            this.BitLength = bitLength;
            this.Parameter = parameter;
        }

        public ITreeTableNode Parent { get; private set; }

        public int ChildCount => this.children.Count;

        public int BitLength { get; }

        public IParameter Parameter { get; }

        public void AddOmTreeChildNode(ObjectMappingTreeNode node)
        {
            node.Parent = this == this.model.Sentinel ? null : this;
            this.children.Add(node);
        }

        public ITreeTableNode GetChild(int index)
        {
            return this.children[index];
        }

        public object GetValue(int column)
        {
            return this.values[column];
        }
    }
}
