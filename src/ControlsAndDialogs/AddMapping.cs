/*
 * Lets the user pick one object-dictionary entry of the device behind a connector editor and
 * returns it through ItemRepresentation. The constructor fills a tree table from one of two
 * sources in the device description: entries mappable to PDOs in one direction, or writable
 * non-PDO entries. Entries are grouped under one root per distinct index. Both lists come from the
 * OpenConfigurator file importer for the associated device object, and GetSdoObjectsInProject can
 * instead read parameters already in the connector's host parameter set. Selecting a leaf parses
 * its index and subindex labels into the read-only fields, rebuilds ItemRepresentation and enables
 * OK; selecting a group node clears everything and disables OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Controls.Controls;
using _3S.CoDeSys.Core.Controller;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.PropertyAttributes;
using MelnoRio.Powerlink.OpenConfigurator;
using Powerlink_MainImport;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    using _3S.CoDeSys.DeviceEditor;
    using _3S.CoDeSys.DeviceObject.DeviceIdentification;

    
    public partial class AddMapping : Form
    {
        #region Private Fields

        /// <summary>
        /// Column positions read back through ObjectMappingTreeNode.GetValue in the selection
        /// handler and in CompleteItemRepresentation.
        /// </summary>
        private const int IndexSubIndexColumnIndex = 0;
        private const int NameColumnIndex = 1;
        private const int AccessTypeColumnIndex = 2;
        private const int VariableTypeColumnIndex = 3;
        private const int DefaultValueColumnIndex = 4;
        /// <summary>
        /// Supplies the device object whose importer provides the dictionary; when null, both
        /// dictionary getters return null.
        /// </summary>
        private readonly IConnectorEditor connectorEditor;
        /// <summary>
        /// Assigned at the end of construction; when true, the value column is neither shown in
        /// ValueTextBox nor copied into ItemRepresentation.
        /// </summary>
        private readonly bool pdoObjects;
        /// <summary>
        /// Tree model created anew by each setup call and assigned to the view; it stays null when
        /// the SDO setup is skipped.
        /// </summary>
        private ObjectDeviceMappingModel model;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Builds the tree during construction, so the connector editor is assigned before setup
        /// runs. With pdo true, receive selects receive or transmit mapping; with pdo false,
        /// doNotSetupSDO leaves the tree without a model.
        /// </summary>
        public AddMapping(bool pdo, IConnectorEditor editor, bool receive = true, bool doNotSetupSDO = false)
        {
            InitializeComponent();
            this.connectorEditor = editor;

            if (pdo)
            {
                // The value box is hidden for PDO entries because the selection handler fills it
                // only for SDO entries.
                this.EnableValue(false);
                this.SetupPdoNodes(receive, true, new List<ObjectIndexSubIndex>());
            }
            else
            {
                this.EnableValue(true);

                if (!doNotSetupSDO)
                {
                    this.SetupSdoNodes(new List<ObjectIndexSubIndex>());
                }
            }

            this.pdoObjects = pdo;
        }

        /// <summary>
        /// Same as the other constructor, except that objectIndexList becomes the exclusion list
        /// for the SDO setup; the PDO path always starts with an empty exclusion list.
        /// </summary>
        public AddMapping(bool pdo, IConnectorEditor editor, List<ObjectIndexSubIndex> objectIndexList, bool receive = true, bool doNotSetupSDO = false)
        {
            this.InitializeComponent();
            this.connectorEditor = editor;

            if (pdo)
            {
                this.EnableValue(false);
                this.SetupPdoNodes(receive, true, new List<ObjectIndexSubIndex>());
            }
            else
            {
                this.EnableValue(true);

                if (!doNotSetupSDO)
                {
                    this.SetupSdoNodes(objectIndexList);
                }
            }

            this.pdoObjects = pdo;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Holds the chosen entry. WriteValuesToIndexAndSubIndex replaces it on every selection and
        /// sets it to null when a group node is chosen, so its final state is what the last
        /// selection left.
        /// </summary>
        public ObjectDictionaryItemRepresentation ItemRepresentation { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Collects writable non-PDO entries from the importer's object list and drops those
        /// matching nodesToExclude. Returns null without a connector editor and an empty list
        /// without an importer.
        /// </summary>
        public List<ObjectDictionaryItemRepresentation> GetSdoObjectDictionary(List<ObjectIndexSubIndex> nodesToExclude)
        {
            if (this.connectorEditor == null)
            {
                return null;
            }

            IDeviceObject editorObject = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);

            // The null-conditional covers a missing OpenConfigurator instance; a missing importer
            // for this device GUID also yields an empty list below.
            var importer = OpenConfiguratorInterface.Instance?.GetFileImporter(editorObject.MetaObject.ObjectGuid);

            if (importer == null)
            {
                return new List<ObjectDictionaryItemRepresentation>();
            }
            
            List<t_Object> objectList = importer.GetObjectList();

            List<ObjectDictionaryItemRepresentation> items = new List<ObjectDictionaryItemRepresentation>();
            foreach (var sdoItems in from obj in objectList
                                     let sdoItems =
                                         GetSdoItemsFromTObject(obj).ToList()
                                     where sdoItems.Count > 0
                                     select sdoItems)
            {
                // An exclusion without a subindex removes every entry of that object index, while
                // one with a subindex removes only the matching entry. For example, excluding
                // 0x2000 alone drops the object and all its subentries, whereas excluding 0x2000
                // sub 1 drops only subentry 1.
                items.AddRange(sdoItems.Where(item => !nodesToExclude.Any(node => node.ObjectIndex == item.ObjectIndex.ObjectIndex && 
                                                                                    (!node.HasSubIndex || node.SubObjectIndex == item.ObjectIndex.SubObjectIndex))));
            }

            return items;
        }

        /// <summary>
        /// Reads parameters already in the connector's host parameter set rather than the device
        /// description, then fills in type and bit length from the importer for each one.
        /// </summary>
        public List<ObjectDictionaryItemRepresentation> GetSdoObjectsInProject(IConnectorEditor editor)
        {
            if (editor == null)
            {
                return null;
            }

            List<ObjectDictionaryItemRepresentation> objectParameters = new List<ObjectDictionaryItemRepresentation>();

            foreach (IParameter parameter in
                editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.Cast<IParameter>())
            {
                // Only parameters whose Id has every bit of this mask set are taken; other host
                // parameters are skipped.
                if ((parameter.Id & 0x5000000L) == 0x5000000L)
                {
                    ObjectDictionaryItemRepresentation item = new ObjectDictionaryItemRepresentation(parameter, parameter.Value);
                    // Uses the instance overload, which throws if the importer or the matching
                    // object is missing, so one unknown parameter aborts the whole list.
                    this.CalculateVariableTypeAndBitLength(item);

                    objectParameters.Add(item);
                }
            }

            return objectParameters;
        }

        /// <summary>
        /// Builds an entry from a parameter's Index, optional SubIndex and DataType sub-elements
        /// without consulting the importer.
        /// </summary>
        public static ObjectDictionaryItemRepresentation ConvertParameterToObjectDictionaryItemRepresentation(
            IParameter parameter)
        {
            ObjectDictionaryItemRepresentation item = new ObjectDictionaryItemRepresentation(parameter);

            string objIndex = parameter.SubElements["Index"].Value;
            // The subindex is appended after a ':' separator, giving "Index:SubIndex", or just
            // "Index" when no SubIndex sub-element exists.
            string objSubIndex = parameter.SubElements.Contains("SubIndex")
                                     ? ":" + parameter.SubElements["SubIndex"].Value
                                     : string.Empty;
            item.ObjectIndex = new ObjectIndexSubIndex(objIndex + objSubIndex);

            CalculateVariableTypeAndBitLength(parameter, item);

            return item;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Turns a device-description object, or one of its sub-objects when theSubObject is given,
        /// into an entry. Type and bit length come from the first two bytes of the chosen dataType
        /// array, read as a UInt16 in machine byte order. Returns null for a null object.
        /// </summary>
        private static ObjectDictionaryItemRepresentation ConvertTObjectToObjectDictionaryItemRepresentation(
            t_Object theObject, t_ObjectSubObject theSubObject)
        {
            if (theObject == null)
            {
                return null;
            }

            ObjectDictionaryItemRepresentation result;

            if (theSubObject == null)
            {
                result = new ObjectDictionaryItemRepresentation(theObject);
                CalculateVariableTypeAndBitLength(BitConverter.ToUInt16(theObject.dataType, 0), result);
            }
            else
            {
                result = new ObjectDictionaryItemRepresentation(theObject, theSubObject);
                CalculateVariableTypeAndBitLength(BitConverter.ToUInt16(theSubObject.dataType, 0), result);
            }

            return result;
        }

        /// <summary>
        /// Selects SDO-list entries from one object: sub-objects first, then the object itself.
        /// Each is kept only if its PDO mapping is absent or "no" and its access type is explicitly
        /// rw.
        /// </summary>
        private static IEnumerable<ObjectDictionaryItemRepresentation> GetSdoItemsFromTObject(
            t_Object theObject)
        {
            List<ObjectDictionaryItemRepresentation> items = new List<ObjectDictionaryItemRepresentation>();

            // The index is stored as a byte array; its first two bytes are read as a UInt16 in
            // machine byte order.
            ushort index = BitConverter.ToUInt16(theObject.index, 0);

            // Objects below index 0x2000 yield no SDO entries at all, including their sub-objects.
            if (index < 0x2000)
            {
                return items;
            }

            if (theObject.SubObject != null &&
                theObject.SubObject.Length > 0)
            {
                // Sub-objects without a dataType are skipped, as on the PDO path.
                items.AddRange(from so in theObject.SubObject
                               where (so.dataType != null) &&
                                     ((so.PDOmappingSpecified && so.PDOmapping == t_ObjectPDOMapping.no) ||
                                      (!so.PDOmappingSpecified)) &&
                                     so.accessTypeSpecified && so.accessType == t_ObjectAccessType.rw
                               select ConvertTObjectToObjectDictionaryItemRepresentation(theObject, so));
            }

            // The object itself is added alongside its qualifying sub-objects when its own
            // attributes meet the same mapping and access rule.
            if ((theObject.PDOmappingSpecified && theObject.PDOmapping == t_ObjectPDOMapping.no) || !theObject.PDOmappingSpecified)
            {
                if (theObject.accessTypeSpecified && theObject.accessType == t_ObjectAccessType.rw)
                {
 
                    items.Add(ConvertTObjectToObjectDictionaryItemRepresentation(theObject, null));
                }
            }

            return items;
        }

        private void EnableValue(bool enable)
        {
            this.ValueLabel.Visible = enable;
            this.ValueTextBox.Visible = enable;
        }

        /// <summary>
        /// Fills the tree with writable SDO entries, one root per distinct index. An index with a
        /// single entry becomes a selectable leaf root labelled Index plus SubIndex. An index with
        /// several entries becomes a group root with one child per entry, labelled by its subindex.
        /// </summary>
        private void SetupSdoNodes(List<ObjectIndexSubIndex> nodesToExclude)
        {
            this.model = new ObjectDeviceMappingModel(true);
            this.ObjectModelTreeTableView.Model = this.model;
            
            List<ObjectDictionaryItemRepresentation> objList = this.GetSdoObjectDictionary(nodesToExclude);

            var rootNodes = this.GetRootNodesFromList(objList);

            int nodeIndex = 0;
            foreach (var node in rootNodes)
            {
                // Entries are grouped by their Index string, so objects land under different roots
                // only when their Index text differs.
                var list = objList.Where(item => item.Index == node.Index).ToList();

                if (list.Count == 1)
                {
                    ObjectDictionaryItemRepresentation val = list[0];
                    var index = val.Index + (string.IsNullOrEmpty(val.SubIndex) ? string.Empty : val.SubIndex);
                    this.model.AddPdoRootNode(index, val.Name, val.AccessType.ToString(), val.VariableType, val.BitLength, val.DefaultValue);
                    // The root is reported with a change event before any children are added under
                    // it.
                    this.model.RaiseChanged(new TreeTableModelEventArgs(this.model.Sentinel.Parent, -1, null));
                    nodeIndex++;
                }
                else
                {
                    ITreeTableNode rootNode = this.model.AddPdoRootNode(node.Index, node.Name);
                    this.model.RaiseChanged(new TreeTableModelEventArgs(this.model.Sentinel.Parent, -1, null));
                    foreach (ObjectDictionaryItemRepresentation val in list)
                    {
                        ObjectMappingTreeNode newNode = new ObjectMappingTreeNode(this.model, val.SubIndex, 
                             val.Name, val.AccessType.ToString(), val.VariableType, val.BitLength, val.DefaultValue, val.Parameter);
                        (rootNode as ObjectMappingTreeNode).AddOmTreeChildNode(newNode);
                        // Reported at ChildCount - 1 because AddOmTreeChildNode appends; for
                        // example, the third child added is announced at position 2.
                        this.model.RaiseInserted(new TreeTableModelEventArgs(rootNode, (rootNode.ChildCount - 1), newNode));
                    }

                    nodeIndex++;
                }
            }

            this.ObjectModelTreeTableView.Show();
        }

        /// <summary>
        /// Uses the same grouping as SetupSdoNodes but takes the PDO list when pdo is true. The
        /// parent for children is found through the view row at nodeIndex rather than from
        /// AddPdoRootNode's return value. This relies on view rows and model roots appearing in the
        /// same order, one per distinct index.
        /// </summary>
        private void SetupPdoNodes(bool receiveMapping, bool pdo, List<ObjectIndexSubIndex> nodesToExclude)
        {
            this.model = new ObjectDeviceMappingModel(true);
            this.ObjectModelTreeTableView.Model = this.model;
            
            List<ObjectDictionaryItemRepresentation> objList = pdo ? this.GetPdoObjectDictionary(receiveMapping) : this.GetSdoObjectDictionary(nodesToExclude);

            var rootNodes = this.GetRootNodesFromList(objList);

            int nodeIndex = 0;
            foreach (var node in rootNodes)
            {
                string nodeIndexStr = node.Index;
                var list = objList.Where(item => item.Index == nodeIndexStr).ToList();

                if (list.Count == 1)
                {
                    ObjectDictionaryItemRepresentation val = list[0];
                    var index = val.Index + (string.IsNullOrEmpty(val.SubIndex) ? string.Empty : val.SubIndex);
                    this.model.AddPdoRootNode(index, val.Name, val.AccessType.ToString(), val.VariableType, val.BitLength, val.DefaultValue);
                    this.model.RaiseChanged(new TreeTableModelEventArgs(this.model.Sentinel.Parent, -1, null));

                    // Show is called before the child loop, which reads the new root back from the
                    // view's Nodes collection.
                    this.ObjectModelTreeTableView.Show();
                    nodeIndex++;
                }
                else
                {
                    string nodeName = node.Name;

                    this.model.AddPdoRootNode(nodeIndexStr, nodeName);
                    this.model.RaiseChanged(new TreeTableModelEventArgs(this.model.Sentinel.Parent, -1, null));

                    this.ObjectModelTreeTableView.Show();
                    foreach (ObjectDictionaryItemRepresentation val in list)
                    {
                        ObjectMappingTreeNode newNode = new ObjectMappingTreeNode(
                            this.model, 
                            val.SubIndex,
                            val.Name,
                            val.AccessType.ToString(),
                            val.VariableType,
                            val.BitLength,
                            val.DefaultValue,
                            val.Parameter);

                        // nodeIndex counts the roots added so far, so it addresses the row of the
                        // root just added; that row's Index then fetches the matching model child
                        // of the sentinel.
                        int index = this.ObjectModelTreeTableView.Nodes[nodeIndex].Index;
                        ObjectMappingTreeNode rootNode = (ObjectMappingTreeNode)this.model.Sentinel.GetChild(index);

                        rootNode.AddOmTreeChildNode(newNode);
                        this.model.RaiseInserted(
                            new TreeTableModelEventArgs(rootNode, (rootNode.ChildCount - 1), newNode));
                    }

                    nodeIndex++;
                }
            }
        }

        /// <summary>
        /// Returns one name/index pair per distinct Index, in first-occurrence order, named after
        /// the ParentName of the first entry with that index. For example, entries with indices A,
        /// B, A give roots A and B. An empty list gives no roots.
        /// </summary>
        private IEnumerable<NameIndexPair> GetRootNodesFromList(List<ObjectDictionaryItemRepresentation> objectList)
        {
            List<NameIndexPair> rootNodes = new List<NameIndexPair>();

            var objectIndexList = objectList.Select(o => o.Index).Distinct();

            rootNodes.AddRange(objectIndexList.Select(o => objectList.First(i => i.Index == o)).Select(i => new NameIndexPair { Name = i.ParentName, Index = i.Index }));
            
            return rootNodes;
        }

        /// <summary>
        /// Runs on every selection change and uses only the first selected node, even though the
        /// view allows multi-select.
        /// </summary>
        private void ObjectModelTreeTableViewSelectionChanged(object sender, EventArgs e)
        {            
            if (this.ObjectModelTreeTableView.SelectedNodes.Count <= 0)
            {
                return;
            }

            TreeTableViewNode selectedNode = this.ObjectModelTreeTableView.SelectedNodes[0];
            ObjectMappingTreeNode selectedTreeNode = this.ObjectModelTreeTableView.GetModelNode(selectedNode) as ObjectMappingTreeNode;
            if (selectedTreeNode == null)
            {
                return;
            }

            if (selectedTreeNode.ChildCount > 0)
            {
                // we selected a parent node, this is not a valid option
                this.OkayButton.Enabled = false;

                // Passing empty strings resets the number fields and sets ItemRepresentation to
                // null.
                this.WriteValuesToIndexAndSubIndex(string.Empty, string.Empty);
                this.BitLengthNumericUpDown.ShowValue = false;
                return;
            }

            this.OkayButton.Enabled = true;
            this.NameTextBox.Text = selectedTreeNode.GetValue(NameColumnIndex).ToString();
            // For a child, the index is the parent's first column and the subindex is the child's
            // own first column. For a root leaf, the index is its own first column and the
            // subindex starts empty.
            string indexStr = ( (selectedTreeNode.Parent != null) ? selectedTreeNode.Parent.GetValue(IndexSubIndexColumnIndex) : null )?.ToString() ?? selectedTreeNode.GetValue(IndexSubIndexColumnIndex).ToString();
            string subindexStr = (selectedTreeNode.Parent != null) ? selectedTreeNode.GetValue(IndexSubIndexColumnIndex).ToString() : string.Empty;

            // A root leaf's label can hold both parts joined by ':', and this splits it. For
            // example, "p#2000:p#01" becomes index "p#2000" and subindex ":p#01", keeping the
            // colon that WriteValuesToIndexAndSubIndex trims later.
            if (indexStr.Contains(':') && string.IsNullOrEmpty(subindexStr))
            {
                string[] spl = indexStr.Split(':');

                indexStr = spl[0];
                if (spl.Length > 1)
                {
                    subindexStr = string.Concat(":", spl[1]);
                }
            }

            // Must run before CompleteItemRepresentation, because it replaces ItemRepresentation
            // with a new object holding only the index data.
            this.WriteValuesToIndexAndSubIndex(indexStr, subindexStr);

            // ItemRepresentation is null here only when the index string was blank.
            if (this.ItemRepresentation != null)
            {
                this.CompleteItemRepresentation(selectedTreeNode);
            }

            this.BitLengthNumericUpDown.ShowValue = true;
            this.BitLengthNumericUpDown.Value = selectedTreeNode.BitLength;
            if (!this.pdoObjects)
            {
                this.ValueTextBox.Text = selectedTreeNode.GetValue(DefaultValueColumnIndex).ToString();
            }
        }

        /// <summary>
        /// Copies name, access type, variable type, bit length, the SDO value and the backing
        /// parameter from the selected node into the newly created ItemRepresentation.
        /// </summary>
        private void CompleteItemRepresentation(ObjectMappingTreeNode treeNode)
        {
            this.ItemRepresentation.Name = treeNode.GetValue(NameColumnIndex).ToString();

            string access = treeNode.GetValue(AccessTypeColumnIndex).ToString();
            // The access string is the enum's ToString as stored in column 2, and GetAccessType
            // maps it back.
            this.ItemRepresentation.AccessType = this.GetAccessType(access);

            this.ItemRepresentation.VariableType = treeNode.GetValue(VariableTypeColumnIndex).ToString();

            this.ItemRepresentation.BitLength = treeNode.BitLength;

            if (!this.pdoObjects)
            {
                // The cast expects the value column to hold a string; in PDO dialogs this value is
                // never copied.
                this.ItemRepresentation.DefaultValue = (string)treeNode.GetValue(DefaultValueColumnIndex);
            }

            this.ItemRepresentation.Parameter = treeNode.Parameter;
        }

        /// <summary>
        /// Parses labels of the form prefix#hex. A blank index resets all three number fields,
        /// hides them and clears ItemRepresentation.
        /// </summary>
        private void WriteValuesToIndexAndSubIndex(string indexStr, string subindexStr)
        {
            if (string.IsNullOrWhiteSpace(indexStr))
            {
                this.IndexNumericUpDown.Value = decimal.Zero;
                this.IndexNumericUpDown.ShowValue = false;

                this.SubIndexNumericUpDown.Value = decimal.Zero;
                this.SubIndexNumericUpDown.ShowValue = false;

                this.BitLengthNumericUpDown.Value = decimal.Zero;
                this.BitLengthNumericUpDown.ShowValue = false;

                this.ItemRepresentation = null;
            }
            else
            {
                // Everything before '#' becomes the display prefix, and the part after it is
                // parsed as hex. For example, "p#1A00" gives prefix "p#" and value 0x1A00 = 6656.
                // A label without '#' leaves no values[1], and the index access throws.
                var values = indexStr.Split('#');
                this.IndexNumericUpDown.Prefix = values[0] + "#";
                this.IndexNumericUpDown.ShowValue = true;

                this.IndexNumericUpDown.Value = Convert.ToUInt32(values[1], 16);
                
                if (string.IsNullOrWhiteSpace(subindexStr))
                {
                    this.SubIndexNumericUpDown.ShowValue = false;
                    this.SubIndexNumericUpDown.Value = decimal.Zero;
                    // Without a subindex, the new item carries only the index string and its
                    // parsed ObjectIndexSubIndex.
                    this.ItemRepresentation = new ObjectDictionaryItemRepresentation((IParameter)null) { Index = indexStr };
                    this.ItemRepresentation.ObjectIndex = new ObjectIndexSubIndex(indexStr);
                }
                else
                {
                    this.SubIndexNumericUpDown.ShowValue = true;
                    // The subindex label keeps its leading ':', which is trimmed only from the
                    // displayed prefix. For example, ":p#01" gives prefix "p#" and value 1, and
                    // ObjectIndex is built from the joined "p#1A00:p#01".
                    var subIndexParts = subindexStr.Split('#');
                    this.SubIndexNumericUpDown.Prefix = subIndexParts[0].TrimStart(':') + "#";
                    this.SubIndexNumericUpDown.Value = Convert.ToInt32(subIndexParts[1], 16);
                    this.ItemRepresentation = new ObjectDictionaryItemRepresentation((IParameter)null) { Index = indexStr, SubIndex = subindexStr, ObjectIndex = new ObjectIndexSubIndex(indexStr + subindexStr) };
                }
            }
        }

        /// <summary>
        /// Setting DialogResult closes a form shown modally; Cancel closes it through the
        /// DialogResult set on its button.
        /// </summary>
        private void OkayButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Matching is case-insensitive, and any string other than RW, RO or WO maps to None.
        /// </summary>
        private ObjectDictionaryItemRepresentation.AccessTypes GetAccessType(string accessTypeString)
        {
            switch (accessTypeString.ToUpperInvariant())
            {
                case "RW":
                    return ObjectDictionaryItemRepresentation.AccessTypes.RW;

                case "RO":
                    return ObjectDictionaryItemRepresentation.AccessTypes.RO;

                case "WO":
                    return ObjectDictionaryItemRepresentation.AccessTypes.WO;
                default:
                    return ObjectDictionaryItemRepresentation.AccessTypes.None;
            }
        }

        /// <summary>
        /// Collects the entries mappable in the given direction from every object in the device
        /// description. Returns null without a connector editor and an empty list without an
        /// importer.
        /// </summary>
        private List<ObjectDictionaryItemRepresentation> GetPdoObjectDictionary(bool receiver)
        {
            if (this.connectorEditor == null)
            {
                return null;
            }

            IDeviceObject editorObject = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            
            // Requires OpenConfiguratorInterface.Instance to be set when this runs.
            var importer = OpenConfiguratorInterface.Instance.GetFileImporter(editorObject.MetaObject.ObjectGuid);

            if (importer == null)
            {
                return new List<ObjectDictionaryItemRepresentation>();
            }

            List<t_Object> objectList = importer.GetObjectList();

            List<ObjectDictionaryItemRepresentation> items = new List<ObjectDictionaryItemRepresentation>();
            foreach (var pdoObjects in
                from obj in objectList
                let pdoObjects = GetPdoItemsFromTObject(obj, receiver).ToList()
                where pdoObjects.Count > 0
                select pdoObjects)
            {
                items.AddRange(pdoObjects);
            }

            return items;
        }

        /// <summary>
        /// An entry qualifies if its PDO mapping matches the direction exactly (RPDO for receive,
        /// TPDO for transmit). It also qualifies if the mapping is optional and its access allows
        /// the direction: receive needs wo or rw, transmit needs ro or rw. No index threshold
        /// applies here, unlike the SDO rule.
        /// </summary>
        private static IEnumerable<ObjectDictionaryItemRepresentation> GetPdoItemsFromTObject(t_Object theObject, bool receiver)
        {
            List<ObjectDictionaryItemRepresentation> items = new List<ObjectDictionaryItemRepresentation>();
            
            t_ObjectPDOMapping pdoMapping = receiver ? t_ObjectPDOMapping.RPDO : t_ObjectPDOMapping.TPDO;

            if (theObject.SubObject != null &&
                theObject.SubObject.Length > 0)
            {
                // Sub-objects without a dataType are skipped, since the conversion reads type
                // bytes from it. Because && binds tighter than ||, the optional case groups as
                // (receive and writable) or (transmit and readable).
                items.AddRange(from so in theObject.SubObject
                               where (so.dataType != null) &&
                                     so.PDOmappingSpecified &&
                                     (so.PDOmapping == pdoMapping ||
                                      (so.PDOmapping == t_ObjectPDOMapping.optional &&
                                       (receiver &&
                                        (so.accessType == t_ObjectAccessType.wo ||
                                         so.accessType == t_ObjectAccessType.rw)
                                        || 
                                        !receiver &&
                                        (so.accessType == t_ObjectAccessType.ro ||
                                         so.accessType == t_ObjectAccessType.rw))))
                               select ConvertTObjectToObjectDictionaryItemRepresentation(theObject, so));
            }

            // The object itself uses the same rule, without the dataType check.
            if (theObject.PDOmappingSpecified &&
                     (theObject.PDOmapping == pdoMapping ||
                      (theObject.PDOmapping == t_ObjectPDOMapping.optional &&
                       (receiver && (theObject.accessType == t_ObjectAccessType.wo ||
                                     theObject.accessType == t_ObjectAccessType.rw)
                        || (!receiver &&
                            (theObject.accessType == t_ObjectAccessType.ro ||
                             theObject.accessType == t_ObjectAccessType.rw))))))
            {
                items.Add(ConvertTObjectToObjectDictionaryItemRepresentation(theObject, null));
            }
               
            return items;
        }

        /// <summary>
        /// Reads the DataType sub-element, substituting an empty string when it is absent, and
        /// derives the type name and bit count from the resulting code.
        /// </summary>
        private static void CalculateVariableTypeAndBitLength(IDataElement parameter, ObjectDictionaryItemRepresentation objectItem)
        {
            uint dataType = Utilities.ConvertToUInt(parameter.SubElements["DataType"] == null
                                                        ? string.Empty
                                                        : parameter.SubElements["DataType"].Value);

            objectItem.VariableType = DataTypeSupport.GetPowerlinkDataType(dataType);

            objectItem.BitLength = (int)DataTypeSupport.GetNumberOfBits(dataType);
        }

        /// <summary>
        /// Looks up the device-description object by the item's ObjectIndex and, when a subindex is
        /// present, the sub-object whose first subIndex byte matches. Throws ArgumentException when
        /// no importer exists and NullReferenceException when the object or sub-object is missing.
        /// </summary>
        private void CalculateVariableTypeAndBitLength(ObjectDictionaryItemRepresentation objectItem)
        {
            var importer = OpenConfiguratorInterface.Instance?.GetFileImporter(connectorEditor.ConnectorEditorFrame
                .GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);
            
            if (importer == null)
            {
                throw new ArgumentException("Cannot find importer");
            }
            
            var tObject = importer.GetObjectList().FirstOrDefault(obj => BitConverter.ToUInt16(obj.index, 0) == objectItem.ObjectIndex.ObjectIndex);

            ushort dataType;
            if (objectItem.ObjectIndex.HasSubIndex)
            {
                var subObject =
                    tObject?.SubObject?.FirstOrDefault(
                        subObj => subObj.subIndex[0] == objectItem.ObjectIndex.SubObjectIndex);
                if (subObject == null)
                {
                    throw new NullReferenceException(Properties.Resources.CannotGetObjectForDataType + objectItem.Index + objectItem.SubIndex);
                }

                // Both bytes of the dataType array make the code passed to DataTypeSupport, as
                // elsewhere in this file.
                dataType = BitConverter.ToUInt16(subObject.dataType, 0);
            }
            else
            {
                if (tObject == null)
                {
                    throw new NullReferenceException(Properties.Resources.CannotGetObjectForDataType + objectItem.Index);
                }

                dataType = BitConverter.ToUInt16(tObject.dataType, 0);
            }

            objectItem.VariableType = DataTypeSupport.GetPowerlinkDataType(dataType);
            objectItem.BitLength = (int)DataTypeSupport.GetNumberOfBits(dataType);
        }

        /// <summary>
        /// Derives both the type name and the bit count from the same data-type code.
        /// </summary>
        private static void CalculateVariableTypeAndBitLength(ushort dataType, ObjectDictionaryItemRepresentation item)
        {
            item.VariableType = DataTypeSupport.GetPowerlinkDataType(dataType);

            item.BitLength = (int)DataTypeSupport.GetNumberOfBits(dataType);
        }
        #endregion Private Methods

        /// <summary>
        /// Pairs a root node's display name with the Index string that groups its entries.
        /// </summary>
        private class NameIndexPair
        {
            #region Public Properties

            public string Name { get; set; }

            public string Index { get; set; }

            #endregion Public Properties
        }
    }
}
