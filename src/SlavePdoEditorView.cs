/*
 * Edits one slave node's process-data mapping in two lists, receive and transmit. In each list,
 * every channel row is followed directly by the rows of the objects mapped into it. On load, the
 * channel parameters come from the host parameter set, and each channel's mapped entries are
 * fetched from the configurator and turned into child rows. Add, edit, delete and move change the
 * configurator first, then WriteMappingToObjectDictionary copies its result into the object
 * dictionary, and only then are rows and I/O parameters adjusted. A child's offset below its
 * channel row is its mapping position, so list order and configurator order must stay aligned.
 */
namespace MelnoRio.Powerlink
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using MelnoRio.Powerlink.ControlsAndDialogs;
    using MelnoRio.Powerlink.OpenConfigurator;
    using MelnoRio.Powerlink.Properties;

    using _3S.CoDeSys.DeviceEditor;
    using _3S.CoDeSys.DeviceObject;

    #endregion

    [Localizable(false)]
    public partial class SlavePdoEditorView : UserControl, IEditorPage
    {
        #region PDO Gui Interface

        /// <summary>
        /// How many bits are mapped in this object
        /// </summary>
        private const int NumberOfBitsColumn = 2;

        /// <summary>
        /// Which nodes this value is received from
        /// </summary>
        private const int ReceiveFromColumn = 3;

        /// <summary>
        /// Index
        /// </summary>
        private const string Index = "Index";

        /// <summary>
        /// Sub-index
        /// </summary>
        private const string SubIndex = "SubIndex";

        #endregion
        /// <summary>
        /// Used to determine what nodes we are interested in and so we can subscribe to events.
        /// </summary>
        private readonly IConnectorEditor connectorEditor;

        /// <summary>
        /// Combo box used to display node receive / transmit options
        /// </summary>
        private readonly ComboBox comboBox;

        /// <summary>
        /// Builds the designer controls, then a hidden drop-down combo box stored in the Tag of the
        /// receive list's fourth column, and subscribes to list and slave-change events. The combo
        /// box is seeded with the MN entry, so it has a choice even when FillComboBoxItems finds no
        /// editor frame and returns early.
        /// </summary>
        public SlavePdoEditorView(IConnectorEditor editor)
        {
            InitializeComponent();
            ReceivePdosMultiColumnCheckedList.ReadOnly = false;
            comboBox = new ComboBox() { Visible = false, Parent = this };
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Items.Add("MN Preq(0)");
            // Assigned before FillComboBoxItems, which checks this field rather than its argument;
            // with the field still null, that call would return without listing any slave.
            connectorEditor = editor;
            FillComboBoxItems(editor);
            // Removing before adding keeps exactly one subscription even if this code runs again
            // on the same instance; a delegate removal that finds no match does nothing.
            comboBox.SelectedIndexChanged -= ComboBoxSelectedIndexChanged;
            comboBox.SelectedIndexChanged += ComboBoxSelectedIndexChanged;
            ReceivePdosMultiColumnCheckedList.Columns[ReceiveFromColumn].Tag = comboBox;
            ReceivePdosMultiColumnCheckedList.SubItemEndEditing += SubItemEndEditing;
            ReceivePdosMultiColumnCheckedList.ItemCheck += ReceivePdosMultiColumnCheckedListOnItemCheck;

            // Subscribe to events to update the combo box the user is able to put the PDO data on
            PowerlinkCodesysSystemInterface.NewSlaveObjectAdded -= PowerlinkCodesysSystemInterfaceNewSlaveObjectAdded;
            // These events are static, so they hold a reference to this view until Dispose removes
            // it and fire for every open view; the paired removal only matches a delegate bound to
            // this same instance.
            PowerlinkCodesysSystemInterface.NewSlaveObjectAdded += PowerlinkCodesysSystemInterfaceNewSlaveObjectAdded;
            PowerlinkCodesysSystemInterface.NewSlaveObjectRemoved -= PowerlinkCodesysSystemInterfaceNewSlaveObjectRemoved;
            PowerlinkCodesysSystemInterface.NewSlaveObjectRemoved += PowerlinkCodesysSystemInterfaceNewSlaveObjectRemoved;
        }

        /// <summary>
        /// Converts a given string to a ulong using conventions.
        /// </summary>
        /// <param name="valueIn">
        /// The value In.
        /// </param>
        /// <returns>
        /// The value in a ulong format.
        /// </returns>
        public static ulong ConvertToUlong(string valueIn)
        {
            // Text without a 16#, 0x or : prefix is read as decimal, so an uppercase 0X prefix or
            // a bare hex string such as 1A makes ulong.Parse throw a FormatException.
            if (!valueIn.StartsWith("16#") && !valueIn.StartsWith("0x") && !valueIn.StartsWith(":"))
            {
                return ulong.Parse(valueIn);
            }

            // ReSharper disable once WrongIndentSize
            var separationChar = '#';
            // Worked values: 16#1A splits on # to give 1A, which is 26; 0x1A splits on x to give
            // 1A, also 26; :16#0A splits on # to give 0A, which is 10. A :-prefixed string with no
            // # splits into one part, so taking element 1 throws.
            if (valueIn.StartsWith("0x"))
            {
                separationChar = 'x';
            }

            // ReSharper disable once WrongIndentSize
            return ulong.Parse(valueIn.Split(new[] { separationChar })[1], NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Pins the check box to the mapping state instead of the click. A channel row whose next
        /// row is a child stays checked, and any other row stays unchecked. The decision is made
        /// for the row index carried in the event arguments.
        /// </summary>
        private void ReceivePdosMultiColumnCheckedListOnItemCheck(object sender, ItemCheckEventArgs itemCheckEventArgs)
        {
            var listView = sender as MultiColumnCheckedListView;
            var selectedPdo = listView?.Items[itemCheckEventArgs.Index] as CheckableListViewItem;
            if (selectedPdo == null)
            {
                return;
            }

            if (ItemHasChildren(listView, selectedPdo) && itemCheckEventArgs.NewValue == CheckState.Unchecked)
            {
                itemCheckEventArgs.NewValue = CheckState.Checked;
            }
            if (!ItemHasChildren(listView, selectedPdo) && itemCheckEventArgs.NewValue == CheckState.Checked)
            {
                itemCheckEventArgs.NewValue = CheckState.Unchecked;
            }
        }

        private void ReceivePdosMultiColumnCheckedListItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!(sender is MultiColumnCheckedListView listView))
            {
                return;
            }
            var selectedPdo = listView.SelectedItems[0] as CheckableListViewItem;
        }

        /// <summary>
        /// Children always sit directly below their channel row, so looking only at the next row is
        /// enough; the last row in the list never has children. Any row followed by a child row
        /// counts, including a child that has a sibling below it.
        /// </summary>
        private bool ItemHasChildren(ListView listView, ListViewItem item)
        {
            if (listView.Items.Count <= item.Index + 1)
            {
                return false;
            }
            var childPdo = listView.Items[item.Index + 1] as CheckableListViewItem;
            return childPdo?.ParentItem != null;
        }

        private void PowerlinkCodesysSystemInterfaceNewSlaveObjectAdded(object sender, EventArgs e)
        {
            // A new slave may have any name or node id, so the whole list is rebuilt rather than
            // patched.
            FillComboBoxItems(connectorEditor);
        }

        private void PowerlinkCodesysSystemInterfaceNewSlaveObjectRemoved(object sender, EventArgs e)
        {
            // The sender is the device being removed, and only its entry is taken out of the list.
            RemoveItem(sender as IDeviceObject, connectorEditor);
        }

        /// <summary>
        /// Writes the node chosen in the receive-from cell of a channel row, 0 for the MN, to
        /// sub-index 1 of its channel object, where GetNodeConnection reads it back. Choosing the
        /// cell's own text, as opening the editor does, writes nothing.
        /// </summary>
        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox.SelectedIndex < 0 || ReceivePdosMultiColumnCheckedList.SelectedItems.Count == 0)
            {
                return;
            }

            var item = ReceivePdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;
            if (item?.Parameter == null || item.SubItems[ReceiveFromColumn].Text == comboBox.Text)
            {
                return;
            }

            var nodeId = comboBox.SelectedIndex == 0 ? "0" : comboBox.Text.Split(':')[1].Trim();
            ObjectDictionary.SetSubObjectValue(connectorEditor, Utilities.ConvertToUInt(item.Parameter.SubElements[Index].Value), 0x01, nodeId);
            ReceivePdosMultiColumnCheckedList.EndEditing(true);
        }

        /// <summary>
        /// Fills the combo box items with all valid slave node IDs on the network
        /// </summary>
        /// <param name="editor"></param>
        private void FillComboBoxItems(IConnectorEditor editor)
        {
            if (comboBox == null)
            {
                return;
            }
            if (connectorEditor?.ConnectorEditorFrame == null)
            {
                return;
            }

            // Clear also drops the MN entry added by the constructor, so it is added again first.
            // It stays at position 0, and GetNodeConnection skips it by its exact text.
            comboBox.BeginUpdate();
            comboBox.Items.Clear();
            var deviceObject = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            var slaves = ObjectDictionary.GetAllPowerlinkDevices(deviceObject);
            comboBox.Items.Add("MN Preq(0)");
            foreach (var oSlave in slaves)
            {
                // get the node-id
                var connector = oSlave.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkSlaveModuleType || conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkMasterModuleType);
                // First throws InvalidOperationException when a device has no connector of either
                // listed module type. The node id is compared as text with the editor's own slave
                // node id. A device whose parameter reads 5 is shown as Self: 5 when this editor's
                // node is 5, and as Name: 5 otherwise.
                var nodeId = connector.HostParameterSet.GetParameter(ObjectDictionary.NodeIdParameter).Value;
                var name = nodeId == ObjectDictionary.GetSlaveNodeId(editor).ToString()
                    ? "Self"
                    : oSlave.MetaObject.Name;
                var comboBoxItemString = name + ": " + nodeId;
                comboBox.Items.Add(comboBoxItemString);
            }

            comboBox.EndUpdate();
        }

        private void RemoveItem(IDeviceObject deviceObjectToRemove, IConnectorEditor editor)
        {
            if (comboBox == null)
            {
                return;
            }
            if (connectorEditor?.ConnectorEditorFrame == null)
            {
                return;
            }

            var deviceObject = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // Removing the edited device itself needs no combo change, so the method returns
            // before touching the list.
            if (deviceObjectToRemove.MetaObject.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
            {
                return;
            }
            comboBox.BeginUpdate();
            var slaves = ObjectDictionary.GetAllPowerlinkDevices(deviceObject);
            // get the node-id
            var connector = deviceObjectToRemove.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkSlaveModuleType || conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkMasterModuleType);
            var nodeId = connector?.HostParameterSet.GetParameter(ObjectDictionary.NodeIdParameter).Value;
            // Rebuilds the same Name: nodeId text that FillComboBoxItems created.
            // ComboBox.Items.Remove ignores text that is not in the list, for example when the
            // device was renamed after the list was filled.
            var itemToRemove = deviceObjectToRemove.MetaObject.Name + ": " + nodeId;
            comboBox.Items.Remove(itemToRemove);
            comboBox.EndUpdate();
        }

        #region IEditorPage Interface

        public string PageName
        {
            get
            {
                return "PDOs";
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public Control Control
        {
            get
            {
                // The page is hosted by returning the view itself as its control.
                return this;
            }
        }

        private void SubItemEndEditing(object sender, SubItemEditingEventArgs subItemEditingEventArgs)
        {
            // Repaints the whole view after an in-place cell edit in the receive list, so the
            // committed text is drawn.
            Invalidate();
        }
        #endregion

        #region Populate the tables

        /// <summary>
        /// Gets the correct parameters from the object dictionary and populates the tables
        /// </summary>
        private void PopulateTheTables()
        {
            // Rows are only appended, never cleared, so the lists must be empty when this runs; it
            // is called once from the Load handler. The transmit list shows a single channel
            // because GetTxObject returns at most one parameter.
            var txPdoParameter = GetTxObject();

            AddParameterToTable(txPdoParameter, false);

            var receiveParameterList = GetRxObjects();
            foreach (var parameter in receiveParameterList)
            {
                AddParameterToTable(parameter, true);
            }
        }

        /// <summary>
        /// Adds the parameter to the PDO tables.
        /// </summary>
        /// <param name="parameter">The parameter. PDO mapping object</param>
        /// <param name="receive">if set to <c>true</c> [receive].</param>
        private void AddParameterToTable(IParameter parameter, bool receive)
        {
            // GetTxObject yields null when no 0x1800 channel parameter exists, and the transmit
            // list then stays empty.
            if (parameter == null)
            {
                return;
            }

            var ocInterface = OpenConfiguratorInterface.Instance;
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var nodeId = ObjectDictionary.GetSlaveNodeId(connectorEditor);
            // now to map the data
            var index = parameter.SubElements[Index].Value;
            // The channel row keeps its index in the name column, so an index text of 16#1401
            // gives 16#1401: followed by the visible name. ChannelNumber and AddToObjectDictionary
            // later split this text on ':' to get the index back, so the format must not change.
            var name = index + ": " + parameter.VisibleName;

            // get the node-id that we are receiving / sending to
            var nodeString = GetNodeConnection(receive, index);

            // now we need to set the item as having been already checked
            var insertCheckedListViewItem = new CheckableListViewItem(new[] { name, string.Empty, "0", nodeString });
            insertCheckedListViewItem.BitTotal = 0;
            // The channel number is the last two characters of the index, parsed as hex:
            // 16#1401 gives 01, which is 1, and 16#140A gives 0A, which is 10.
            var channelDigits = index.Substring(index.Length - 2); // last 2 characters
            var pdoChannelNumber = ushort.Parse(channelDigits, NumberStyles.AllowHexSpecifier);
            var direction = receive ? Direction.Receive : Direction.Transmit;
            var instances = ocInterface.GetMappedSubObjects(networkId, (byte)nodeId, pdoChannelNumber, direction, bHandleException: true);
            // The row is checked only when the configurator reports mappings and the first
            // reported value, read by ConvertToUlong, is above zero.
            if (instances.Count == 0)
            {
                insertCheckedListViewItem.Checked = false;
            }
            else
            {
                var nodeValue = instances.Values.ToList()[0];
                if (ConvertToUlong(nodeValue) > 0)
                {
                    insertCheckedListViewItem.Checked = true;
                }
            }

            insertCheckedListViewItem.Parameter = parameter;
            var multiColumnCheckedListView =
                     receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            // ReSharper disable once WrongIndentSize
            multiColumnCheckedListView.Items.Add(insertCheckedListViewItem);
            // Children are added after the channel row is in the list, because their insert
            // position is computed from its list index.
            AddSubPdoObjects(instances, insertCheckedListViewItem, receive);
        }

        private string GetNodeConnection(bool receive, string index)
        {
            string nodeString;
            var matchingString = "MN Preq(0)";
            if (!receive)
            {
                return matchingString;
            }

            // Transmit rows always show the MN entry. For receive rows, sub-index 1 of the channel
            // object holds the node, and an empty value or 0 keeps MN. Otherwise the first combo
            // entry whose text after ':' equals that value exactly is shown, so 5 selects Name: 5
            // or Self: 5; with no match, MN stays.
            var channelIndex = Utilities.ConvertToUInt(index);
            ObjectDictionary.GetSubObjectValue(connectorEditor, channelIndex, 0x01, out nodeString);
            if (string.IsNullOrEmpty(nodeString) || nodeString == "0")
            {
                // leave as MN
                return matchingString;
            }

            var comboNodes = comboBox.Items.Cast<string>();
            var matchingNode = comboNodes.FirstOrDefault(item => (item != "MN Preq(0)" && item.Split(':')[1].Trim() == nodeString));
            if (!string.IsNullOrEmpty(matchingNode))
            {
                matchingString = matchingNode; // node-id
            }
            return matchingString;
        }

        /// <summary>
        /// Add the individual PDO entries that make up this PDO
        /// </summary>
        /// <param name="objectCollection">The object collection.</param>
        /// <param name="checkableListViewItem">The checkable list view item.</param>
        /// <param name="receive">if set to <c>true</c> [receive].</param>
        private void AddSubPdoObjects(ObjectCollection objectCollection, CheckableListViewItem checkableListViewItem, bool receive)
        {
            // The first value is read as the entry count: its text after x is parsed as hex, so
            // 0x02 gives 2. With no values or a count of zero, no child rows are added.
            var listOfNodeString = "0";
            if (objectCollection.Count > 0)
            {
                listOfNodeString = objectCollection.Values.ToList()[0].Split('x')[1];
            }

            var numberOfObjects = long.Parse(listOfNodeString, NumberStyles.AllowHexSpecifier);
            if (numberOfObjects <= 0)
            {
                return;
            }

            foreach (var element in objectCollection)
            {
                var readOnly = false;
                int subObjectIndex;
                // Each value is taken as hex after its x. Values of 255 or less, such as the
                // count, are not object entries and are skipped.
                var value = long.Parse(element.Value.Split('x')[1], System.Globalization.NumberStyles.AllowHexSpecifier);
                if (value > 255)
                {
                    // The low 16 bits give the object index and bits 16 to 23 the sub-index;
                    // higher bits are ignored. For example, 0x0010000000016000 gives object 0x6000
                    // and sub-index 0x01, displayed as 16#6000:16#01.
                    var objectIndex = (int)(value & 0xFFFF);
                    subObjectIndex = (int)((value >> 16) & 0xFF);
                    var objectElement = GetObjectFromObjectIndex(objectIndex);
                    // An object the importer does not know produces no row and no message.
                    if (objectElement != null)
                    {
                        var fullIndex = "16#" + objectIndex.ToString("X4") + ":16#" + subObjectIndex.ToString("X2");
                        string name;
                        ushort dataType;
                        var multiColumnCheckedListView =
                            receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
                        // ReSharper disable once WrongIndentSize
                        var lastIndexPlusOne = GetLastIndexUnderCheckableItem(checkableListViewItem, multiColumnCheckedListView);
                        // Objects without sub-objects are mapped as a whole, so their own name and
                        // data type apply; otherwise the entry's sub-index selects the sub-object.
                        if (objectElement.SubObject == null || objectElement.SubObject.Length == 0)
                        {
                            name = objectElement.name;
                            dataType = BitConverter.ToUInt16(objectElement.dataType, 0);
                            // This flag ends up as the readOnly argument of
                            // AddSubItemToParent. Mappings marked default in the import therefore
                            // get no enabled buttons when selected.
                            if (objectElement.PDOmapping == Powerlink_MainImport.t_ObjectPDOMapping.@default)
                            {
                                readOnly = true;
                            }
                        }
                        else
                        {
                            var subObject =
                                        objectElement.SubObject.FirstOrDefault(
                                            so => so.subIndex[0] == subObjectIndex);
                            if (subObject == null)
                            {
                                // the subobject has probably been removed from the xdd so just move along.
                                continue;
                            }

                            name = subObject.name;
                            dataType = BitConverter.ToUInt16(subObject.dataType, 0);
                            if (subObject.PDOmapping == Powerlink_MainImport.t_ObjectPDOMapping.@default)
                            {
                                readOnly = true;
                            }
                        }

                        // The bit count comes from the data type and feeds the channel's running
                        // total.
                        var numberOfBits = (int)DataTypeSupport.GetNumberOfBits(dataType);

                        if (!readOnly)
                        {
                            // A mapping not marked default can still become read-only through an
                            // AccessType of 1 on the matching host parameter.
                            readOnly = ItemIsReadOnly(element.Key);
                        }


                        // A non-zero default value sets DefaultValuePresent, which DeleteItem
                        // checks before refusing to delete the row.
                        var hasDefault = ItemHasDefaultValue(element.Key);

                        AddSubItemToParent(checkableListViewItem, receive, fullIndex, lastIndexPlusOne, name, numberOfBits, hasDefault, readOnly);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the objectId found in the index and subindex is read only.
        /// </summary>
        /// <param name="indices">
        /// The object Index and subindex.
        /// </param>
        /// <returns>
        /// True or false if the object specified is read only.
        /// </returns>
        private bool ItemIsReadOnly(ObjectPair indices)
        {
            // Finds the first host parameter whose Index and SubIndex sub-elements both convert to
            // the pair. Parameters without a SubIndex sub-element are skipped, so whole-object
            // parameters never match. No match gives false.
            var objectIndex = indices.first;
            var subObjectIndex = (uint)indices.second;
            var matchingParameter = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, false).HostParameterSet
                .Cast<IParameter>().Where(param => param.HasSubElements).
                Where(param => Utilities.ConvertToUInt(param.SubElements[Index].Value) == objectIndex).
                Where(param => param.SubElements[SubIndex] != null).
                Where(param => Utilities.ConvertToUInt(param.SubElements[SubIndex].Value) == subObjectIndex).FirstOrDefault();

            if (matchingParameter == null)
            {
                return false;
            }
            // if the access type is 1 then it is read only.
            if (matchingParameter.SubElements["AccessType"].Value == "1")
            {
                return true;
            }
            return false;
        }

        private bool ItemHasDefaultValue(ObjectPair indices)
        {
            // Uses the same host parameter lookup as ItemIsReadOnly.
            var objectIndex = indices.first;
            var subObjectIndex = (uint)indices.second;
            var matchingParameter = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, false).HostParameterSet
                .Cast<IParameter>().Where(param => param.HasSubElements).
                Where(param => Utilities.ConvertToUInt(param.SubElements[Index].Value) == objectIndex).
                Where(param => param.SubElements[SubIndex] != null).
                Where(param => Utilities.ConvertToUInt(param.SubElements[SubIndex].Value) == subObjectIndex).FirstOrDefault();

            if (matchingParameter == null)
            {
                return false;
            }
            var hasDefault = false;
            if (!string.IsNullOrEmpty(matchingParameter.SubElements["DefaultValue"].Value))
            {
                var value = 0L;
                // Parsed with NumberStyles.HexNumber, which accepts no prefix. 0A gives 10 and
                // counts as a default, while 0 does not. Text such as 16#0A fails TryParse,
                // leaving 0 and therefore false.
                long.TryParse(matchingParameter.SubElements["DefaultValue"].Value, NumberStyles.HexNumber, null, out value);
                if (value > 0)
                {
                    hasDefault = true;
                }
            }
            return hasDefault;
        }
        #endregion

        #region Code default Objects in the Object Dictionary
        /// <summary>
        /// Creates the I/O parameter for a newly added mapping. Rows with the same name and the
        /// same index text are counted as instances of one object. ParseParameterAndAddToView calls
        /// this after inserting the row, so the new row is among them.
        /// </summary>
        private bool CreateIoInObjectDictionary(ObjectDictionaryItemRepresentation dictionaryItem, bool receive, int index)
        {
            var objectIndex = Utilities.ConvertToUInt(dictionaryItem.Index);
            var subObjectIndex = Utilities.ConvertToUInt(dictionaryItem.SubIndex);

            var multiColumnCheckedListView = receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            // The index text is the plain concatenation Index + SubIndex, the same string
            // AddSubItemToParent wrote into the object column. This is why rows added from the
            // same representation compare equal.
            var fullIndex = dictionaryItem.Index + dictionaryItem.SubIndex;
            var parameterList =
                multiColumnCheckedListView.Items.Cast<CheckableListViewItem>().Where(
                    clvi => clvi.Text == dictionaryItem.Name && clvi.SubItems[1].Text == fullIndex).ToList();


            // An object missing from the importer gives an empty type. GetDataTypeFromImporter has
            // already shown an error, so false is returned without creating anything.
            var dataType = GetDataTypeFromImporter(objectIndex, subObjectIndex);
            if (string.IsNullOrEmpty(dataType))
            {
                return false;
            }

            // The parameter name joins the mapping name with the index as four hex digits and the
            // sub-index as two, so Speed with 0x6000 and 0x01 gives Speed_I6000_S01.
            var parameterName = dictionaryItem.Name + "_I" + objectIndex.ToString("X4") + "_S" + subObjectIndex.ToString("X2");
            if (parameterList.Count < 1)
            {
                // With no matching row, the parameter is created as instance 1; the direction flag
                // passed is the inverse of receive.
                return ObjectDictionary.CreateIoParameter(connectorEditor, objectIndex, subObjectIndex, parameterName, dataType, !receive, 0x01);
            }

            return CreateIoInstancesInObjectDictionary(receive, index, parameterList, objectIndex, subObjectIndex,
                                                       parameterName, dataType);
        }

        /// <summary>
        /// Keeps instance numbers in list order when a row is inserted among others of the same
        /// object. Walking upwards from the last match, each row below the new list index has its
        /// I/O id moved from instance n-1 to n; the new row then takes the number left over.
        /// Example: rows at indices 3, 5 and 7, with 5 just inserted: 7 moves from 2 to 3, 5 is
        /// created as 2, and 3 keeps 1.
        /// </summary>
        private bool CreateIoInstancesInObjectDictionary(bool receive, int index, IEnumerable<CheckableListViewItem> instances, uint objectIndex, uint subObjectIndex, string parameterName, string dataType)
        {
            var parameterList = instances.ToList();
            var instancePosition = (byte)parameterList.Count();
            parameterList.Reverse();
            foreach (var parameter in parameterList)
            {
                // Reaching a row above the insertion point first means the new row was not among
                // the matches. It is then created at the current position and the walk stops.
                if (parameter.Index < index)
                {
                    if (!ObjectDictionary.CreateIoParameter(connectorEditor, objectIndex, subObjectIndex, parameterName,
                                                                   dataType, !receive, instancePosition))
                    {
                        return false;
                    }
                    break;
                }
                else if (parameter.Index == index)
                {
                    if (!ObjectDictionary.CreateIoParameter(connectorEditor, objectIndex, subObjectIndex, parameterName, dataType, !receive, instancePosition))
                    {
                        return false;
                    }
                    break;
                }
                else if (parameter.Index > index)
                {
                    var oldParam = ObjectDictionary.CalculateIoParameterId(objectIndex, subObjectIndex, !receive, (byte)(instancePosition - 1));
                    var newParam = ObjectDictionary.CalculateIoParameterId(objectIndex, subObjectIndex, !receive, instancePosition);
                    ObjectDictionary.UpdateIoParameterId(connectorEditor, oldParam, newParam);
                    instancePosition--;
                }
            }
            return true;
        }

        /// <summary>
        /// Variant used after an edit. The object and sub-index come from the row's own text
        /// through GetObjectAndSubObjectIndexFromItem, and matches are found by the row's name and
        /// object column. Here one match, the row itself, already means instance 1.
        /// </summary>
        private bool CreateIoInObjectDictionary(CheckableListViewItem item, bool receive, int index)
        {
            var indices = GetObjectAndSubObjectIndexFromItem(item);
            var objectIndex = indices.Item1;
            var subObjectIndex = indices.Item2;
            var multiColumnCheckedListView = receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;

            var parameterList =
                multiColumnCheckedListView.Items.Cast<CheckableListViewItem>().Where(
                    clvi => clvi.Text == item.Text && clvi.SubItems[1].Text == item.SubItems[1].Text).ToList();

            var dataType = GetDataTypeFromImporter(objectIndex, subObjectIndex);
            if (string.IsNullOrEmpty(dataType))
            {
                return false;
            }
            var parameterName = item.Text + "_I" + objectIndex.ToString("X4") + "_S" + subObjectIndex.ToString("X2");
            if (parameterList.Count <= 1)
            {
                return ObjectDictionary.CreateIoParameter(connectorEditor, objectIndex, subObjectIndex, parameterName, dataType, !receive, 0x01);
            }

            return CreateIoInstancesInObjectDictionary(receive, index, parameterList, objectIndex, subObjectIndex,
                                                       parameterName, dataType);
        }
        #endregion

        #region Importer methods / helpers
        /// <summary>
        /// Gets the data type from importer.
        /// </summary>
        /// <param name="objectIndex">Index of the object.</param>
        /// <param name="subObjectIndex">Index of the sub object.</param>
        /// <returns>The iec 61131-3 data type or an empty string</returns>
        private string GetDataTypeFromImporter(uint objectIndex, uint subObjectIndex)
        {
            var dataType = string.Empty;
            var importer =
                OpenConfiguratorInterface.Instance.GetFileImporter(
                    connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);
            // Objects are matched by converting the first two bytes of their index with
            // BitConverter.ToUInt16. A missing object shows an error and yields an empty string,
            // which callers treat as failure.
            var matchingObject =
                importer.GetObjectList().FirstOrDefault(obj => BitConverter.ToUInt16(obj.index, 0) == objectIndex);
            if (matchingObject == null)
            {
                APEEnvironment.MessageServiceWithKeys.Error("Cannot create IO - object not found", "Create IO error");
                return dataType;
            }

            Powerlink_MainImport.t_ObjectSubObject matchingSubObject = null;
            // Only the first byte of the importer's data type is handed to
            // DataTypeSupport.GetIecType. Objects without sub-objects return their own type
            // whatever sub-index was requested.
            if (matchingObject.SubObject != null && matchingObject.SubObject.Length > 0)
            {
                matchingSubObject = matchingObject.SubObject.FirstOrDefault(subObj => subObj.subIndex[0] == subObjectIndex);
            }
            else
            {
                dataType = DataTypeSupport.GetIecType(matchingObject.dataType[0]);
                return dataType;
            }

            // A missing sub-object also reports an error and returns the still-empty type.
            if (matchingSubObject == null)
            {
                APEEnvironment.MessageServiceWithKeys.Error("Cannot create sub objectIO - sub object not found", "Create IO error");
                return dataType;
            }
            dataType = DataTypeSupport.GetIecType(matchingSubObject.dataType[0]);
            return dataType;
        }
        #endregion

        #region Remove from OD
        /// <summary>
        /// Removes an entry from the object and marks it as not checked in the listview
        /// </summary>
        /// <param name="itemName">
        /// The item Name.
        /// </param>
        /// <param name="indexSubIndex">
        /// The index sub index.
        /// </param>
        /// <param name="receive">
        /// If this is an receive or transmit mapping.
        /// </param>
        /// <param name="position">The listview position of the entry</param>
        /// <returns>
        /// True on success false on failure 
        /// </returns>
        private bool RemoveFromObjectDictionary(string itemName, string indexSubIndex, bool receive, ushort position)
        {
            // Remove from OD io section
            var multiColumnCheckedListView =
                receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            // Rows with this name and object text are the instances of one I/O parameter, numbered
            // from 1 in list order. The instance to remove is the count up to and including the
            // row whose list index equals position. If none equals it, the count runs to the last
            // match. First throws when no row matches.
            var parameterList =
                multiColumnCheckedListView.Items.Cast<CheckableListViewItem>().Where(
                    clvi => clvi.Text == itemName && clvi.SubItems[1].Text == indexSubIndex).ToList();
            byte instance = 0;
            var itemToRemove = parameterList.First();
            // The sub-index is taken only when the part after ':' starts with 16#; otherwise 0 is
            // used. For example, 16#6000:16#01 gives object 0x6000 and sub-index 1.
            var indices = itemToRemove.SubItems[1].Text.Split(':');
            var objectIndex = Utilities.ConvertToUInt(indices[0]);
            var subObjectIndex = 0U;
            if (indices.Length > 1)
            {
                if (indices[1].StartsWith("16#"))
                {
                    subObjectIndex = Utilities.ConvertToUInt(indices[1]);
                }
            }
            foreach (var item in parameterList)
            {
                instance++;
                if (item.Index == position)
                {
                    break;
                }
            }
            // A failed removal is reported, but the method still returns true, so callers carry on
            // with the list change.
            if (instance > 0)
            {
                // remove the parameter from the device editor
                if (
                    !ObjectDictionary.RemoveIoParameter(connectorEditor, objectIndex, subObjectIndex, !receive,
                                                               instance))
                {
                    APEEnvironment.MessageServiceWithKeys.Error(Resources.UnableToRemove+ itemToRemove.Text + Resources.FromParameters);
                }
            }
            return true;
        }

        #endregion

        #region General PDO Plugin methods
        /// <summary>
        /// Adds a sub item to the parent.
        /// </summary>
        /// <param name="checkableListViewItem">
        /// The checkable list view item.
        /// </param>
        /// <param name="receive">
        /// The receive.
        /// </param>
        /// <param name="objectIndex">
        /// The object index.
        /// </param>
        /// <param name="listIndex">
        /// The list index.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="numberOfBits">The number of bits</param>
        /// <param name="hasDefaultValue"></param>
        /// <param name="readOnly">Is the item read only</param>
        private void AddSubItemToParent(CheckableListViewItem checkableListViewItem, bool receive, string objectIndex, int listIndex, string name, int numberOfBits, bool hasDefaultValue = false, bool readOnly = false)
        {
            // Inserts a child row at listIndex and adds its bits to the channel, so a channel at
            // 16 bits receiving a 32-bit object shows 48. The node column stays empty on child
            // rows. The objectIndex argument is the full index text for the object column, which
            // later lookups match by exact text.
            var newItem = new CheckableListViewItem(new[] { name, objectIndex, numberOfBits.ToString(), string.Empty }) { ParentItem = checkableListViewItem };
            var multiColumnCheckedListView =
                     receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            multiColumnCheckedListView.Items.Insert(listIndex, newItem);
            checkableListViewItem.BitTotal += numberOfBits;
            newItem.ReadOnly = readOnly;
            newItem.DefaultValuePresent = hasDefaultValue;
            // BitTotal is kept apart from the displayed text, so the bit column must be rewritten
            // after each change.
            checkableListViewItem.SubItems[NumberOfBitsColumn].Text = checkableListViewItem.BitTotal.ToString();
        }

        /// <summary>
        /// Determines whether [is item value should be read only] [the specified parameter index].
        /// </summary>
        /// <param name="parameterIndex">
        /// Index of the parameter.
        /// </param>
        /// <param name="parameterSubIndex">
        /// The parameter sub index.
        /// </param>
        /// <returns>
        /// <value>true</value> if the item being mapped is read only.
        /// </returns>
        private bool ItemShouldBeReadOnly(uint parameterIndex, uint parameterSubIndex)
        {
            return false;
        }

        /// <summary>
        /// Maps an item in the object dictionary
        /// </summary>
        /// <param name="itemRepresentation">
        /// The item Representation.
        /// </param>
        /// <param name="parentItem">
        /// The parent item.
        /// </param>
        /// <param name="position">
        /// The position. position in the tx or rx list.
        /// The "results" number is the position in the list
        /// </param>
        /// <param name="addToConfigurator"></param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool AddToObjectDictionary(ObjectDictionaryItemRepresentation itemRepresentation, CheckableListViewItem parentItem, ushort position, bool addToConfigurator = true)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var nodeId = ObjectDictionary.GetSlaveNodeId(connectorEditor);

            // The channel index comes from the row text before ':', so 16#1401: name gives
            // 16#1401. Indices below 0x1800 are treated as receive. The channel number comes from
            // the last two digits of that same text.
            var parentIndex = Utilities.ConvertToUInt(parentItem.SubItems[0].Text.Split(':')[0]);

            var channelNumber = ChannelNumber(parentItem);
            var direction = parentIndex < 0x1800 ? Direction.Receive : Direction.Transmit;
            // With addToConfigurator false, only the dictionary is resynchronised from the
            // configurator. Otherwise a failed configurator write returns false before the
            // dictionary is touched.
            if (addToConfigurator)
            {
                if (!WriteMappingToObjectConfigurator(itemRepresentation, position, parentIndex, networkId, nodeId, direction,
                       channelNumber))
                {
                    return false;
                }
            }
            var receive = direction == Direction.Receive;
            // The dictionary is always refreshed from the configurator's mapping rather than from
            // the item just added, so it reflects whatever the configurator now holds.
            WriteMappingToObjectDictionary(networkId, (byte)nodeId, channelNumber, receive);

            return true;
        }

        /// <summary>
        /// Writes the mapping to the OpenConfigurator
        /// </summary>
        /// <param name="itemRepresentation">
        /// The item Representation.
        /// </param>
        /// <param name="position">
        /// The position.
        /// position in the tx or rx list.
        /// The "results" number is the position in the list
        /// </param>
        /// <param name="parentIndex">The parent Index as a uint</param>
        /// <param name="networkId">Network Id.</param>
        /// <param name="nodeId">Node Id of this device</param>
        /// <param name="direction">Slave to receive from</param>
        /// <param name="channelNumber">The pdo channel number.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool WriteMappingToObjectConfigurator(ObjectDictionaryItemRepresentation itemRepresentation, ushort position, uint parentIndex, string networkId, int nodeId, Direction direction, ushort channelNumber)
        {
            var ocInterface = OpenConfiguratorInterface.Instance;
            if (ocInterface == null)
            {
                return false;
            }
            // Write to OC
            // Map
            var objectIndex = Utilities.ConvertToUInt(itemRepresentation.Index);
            string fromNodeString;
            // Sub-index 1 of the channel object is read and passed as the mapping's last numeric
            // argument, or 0 when it is empty. GetNodeConnection reads the same sub-index as the
            // receive-from node.
            ObjectDictionary.GetSubObjectValue(connectorEditor, parentIndex, 0x01, out fromNodeString);
            var fromNode = string.IsNullOrEmpty(fromNodeString) ? 0 : Utilities.ConvertToUInt(fromNodeString);
            // A representation without a sub-index is mapped with sub-index 0 and the final flag
            // false.
            var subObjectIndex = string.IsNullOrEmpty(itemRepresentation.SubIndex)
                                ? 0
                                : Utilities.ConvertToUInt(itemRepresentation.SubIndex);

            // map it in OC

            var errorCode = ocInterface.MapObjectToChannel(networkId, (byte)nodeId, direction, channelNumber, position,
                                             objectIndex, (ushort)subObjectIndex, (ushort)fromNode, true, !string.IsNullOrEmpty(itemRepresentation.SubIndex));
            // Any code other than OcSuccess is shown together with the position tried, and false
            // is returned, so AddToObjectDictionary skips the dictionary update.
            if (errorCode != ErrorCode.OcSuccess)
            {
                APEEnvironment.MessageServiceWithKeys.Error(
                    "The mapping failed - position tried: " + position + " Response: " + errorCode, "Set mapping");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the mapping to the Object Dictionary
        /// </summary>
        /// <param name="networkId">network id</param>
        /// <param name="nodeId">node id</param>
        /// <param name="channelNumber">channel number</param>
        /// <param name="receive">if this is a receive pdo</param>
        private void WriteMappingToObjectDictionary(string networkId, byte nodeId, ushort channelNumber, bool receive)
        {
            // Copies the configurator's current mapping for one channel into the object
            // dictionary. Every reported value is written to its object and sub-index. Sub-indices
            // of those objects that were not reported are then set to 0, clearing entries left
            // over after a delete or move. Example: an object with sub-indices 0 to 3 and a report
            // for 0 to 2 ends with sub-index 3 at 0.
            var ocInterface = OpenConfiguratorInterface.Instance;
            var direction = receive ? Direction.Receive : Direction.Transmit;
            var nodeMapping = ocInterface.GetMappedSubObjects(networkId, nodeId, channelNumber, direction, bHandleException: true);
            var bitMapping = new Dictionary<uint, List<uint>>();
            foreach (var objectMapping in nodeMapping)
            {
                var objectIndex = objectMapping.Key.first;
                var subObjectIndex = objectMapping.Key.second;
                // set the contents of the sub objects
                ObjectDictionary.SetSubObjectValueOnly(connectorEditor, objectIndex, (uint)subObjectIndex, objectMapping.Value);
                if (!bitMapping.ContainsKey(objectIndex))
                {
                    // The full list of sub-object ids is fetched once per object, and each
                    // reported sub-index is struck off it, leaving those to be zeroed.
                    bitMapping.Add(objectIndex, ObjectDictionary.GetSubObjectIds(connectorEditor, objectIndex));
                }
                bitMapping[objectIndex].Remove((uint)subObjectIndex);

                // now ensure the parent is marked as being mapped
                if (subObjectIndex == 0)
                {
                    // parent
                    var multiColumnCheckedListView =
                        receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
                    // A report for sub-index 0 marks the currently selected row of the list, if
                    // any, as having been checked; other rows are not touched.
                    var selectedItem = multiColumnCheckedListView.Items.Cast<CheckableListViewItem>()
                        .FirstOrDefault(item => item.Selected);
                    if (selectedItem != null)
                    {
                        selectedItem.HasBeenChecked = true;
                    }
                }
            }

            foreach (var indexAndSub in bitMapping)
            {
                var objectIndex = indexAndSub.Key;
                foreach (var subObject in indexAndSub.Value)
                {
                    // Leftover sub-indices get 0 as a value only, through SetSubObjectValueOnly.
                    ObjectDictionary.SetSubObjectValueOnly(connectorEditor, objectIndex, subObject, "0");
                }
            }

        }

        /// <summary>
        /// Gets the mapping item from the object dictionary.
        /// </summary>
        /// <param name="objectIndex">
        /// The Object Index (not index.subindex).
        /// </param>
        /// <returns>
        /// The just the selected objects <see cref="t_Object"/>
        /// </returns>
        private Powerlink_MainImport.t_Object GetObjectFromObjectIndex(int objectIndex)
        {
            // Null when there is no configurator instance, no importer for this device or no
            // object with that index; AddSubPdoObjects then skips the entry.
            var importer =
                OpenConfiguratorInterface.Instance?.GetFileImporter(
                    connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid);
            return importer?.GetObjectList().FirstOrDefault(obj => BitConverter.ToUInt16(obj.index, 0) == objectIndex);
        }

        private IEnumerable<IParameter> GetRxObjects()
        {
            // Selects whole-object parameters, those with an Index sub-element and no SubIndex
            // one, whose index lies in 0x1400 to 0x14FF. Each becomes one channel row in the
            // receive list. ToList runs the query once, so the caller's loop does not repeat the
            // conversions.
            var parameterList =
                from parameter in EditorViewModel.GetConnectorFromEditor(connectorEditor).HostParameterSet.Cast<IParameter>()
                where parameter.HasSubElements && parameter.SubElements[Index] != null && parameter.SubElements[SubIndex] == null
                select new { parameter, paramId = Utilities.ConvertToUInt(parameter.SubElements[Index].Value) } into t
                where t.paramId >= 0x1400 && t.paramId <= 0x14FF
                select t.parameter;

            return parameterList.ToList();
        }

        private int GetInstance(IParameter parameter, int position, List<IParameter> parameterList)
        {
            if (position < 0)
            {
                // can't have negative index
                return 0;
            }
            var instancePosition = 0;

            // Counts how many entries from position down to 1 share the parameter's Id; index 0 is
            // never examined. Example: ids A, A, B, A with position 3 checks 3, 2 and 1 and
            // returns 2.
            for (var i = position; i > 0; i--)
            {
                if (parameterList[i].Id == parameter.Id)
                {
                    instancePosition++;
                }
            }

            return instancePosition;
        }

        private int GetInstance(int objectId, int position, List<Powerlink_MainImport.t_Object> objectList)
        {
            if (position < 0)
            {
                // can't have negative index
                return 0;
            }
            var instancePosition = 0;

            // Same count as the overload above, matching on the 16-bit index of each imported
            // object.
            for (var i = position; i > 0; i--)
            {
                if (BitConverter.ToUInt16(objectList[i].index, 0) == objectId)
                {
                    instancePosition++;
                }
            }

            return instancePosition;
        }


        private IParameter GetTxObject()
        {
            // we want the parameter that holds TX mapping information.
            var parameterList =
                from parameter in EditorViewModel.GetConnectorFromEditor(connectorEditor).HostParameterSet.Cast<IParameter>()
                where parameter.HasSubElements && parameter.SubElements[Index] != null && parameter.SubElements[SubIndex] == null
                select new { parameter, paramId = Utilities.ConvertToUInt(parameter.SubElements[Index].Value) } into t
                where t.paramId == 0x1800
                select t.parameter;

            // Only the first parameter with an index of exactly 0x1800 is used, so at most one
            // transmit channel is listed.
            return parameterList.FirstOrDefault();
        }
        #endregion

        #region PDO Variable creation (BTN and Code buttons)
        /// <summary>
        /// When the Add mapping to Rx PDO button is clicked
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AddMappingRxButtonClick(object sender, EventArgs e)
        {
            // The selection handler enables Add only for channel rows, so the selected row becomes
            // the parent of the new mapping.
            if (ReceivePdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                return;
            }

            var listItem = ReceivePdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;

            if (listItem == null)
            {
                return;
            }

            AddItemToListView(true, listItem);
        }

        /// <summary>
        /// When the Add mapping to Tx PDO button is clicked
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void AddMappingTxButtonClick(object sender, EventArgs e)
        {
            if (TransmitPdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                return;
            }

            var listItem = TransmitPdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;

            if (listItem == null)
            {
                return;
            }

            AddItemToListView(false, listItem);
        }

        private void AddItemToListView(bool receive, CheckableListViewItem parentItem)
        {
            // The dialog supplies the new object; cancelling leaves lists, configurator and
            // dictionary untouched.
            var addMapping = new AddMapping(true, connectorEditor, receive, false);
            if (addMapping.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            var itemRepresentation = addMapping.ItemRepresentation;
            ParseParameterAndAddToView(receive, parentItem, itemRepresentation, true);
        }

        private void ParseParameterAndAddToView(bool receive, CheckableListViewItem parentItem, ObjectDictionaryItemRepresentation selectedItem, bool addToOpenConfigurator)
        {
            var multiColumnCheckedListView =
            receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            var fullIndex = selectedItem.Index + selectedItem.SubIndex;
            var lastIndexPlusOne = GetLastIndexUnderCheckableItem(parentItem, multiColumnCheckedListView);
            // The mapping position is the offset of the first free slot below the channel row. A
            // channel at list index 4 with children at 5 and 6 gives 7, so position 3.
            var index = lastIndexPlusOne - parentItem.Index;
            var ok = AddToObjectDictionary(selectedItem, parentItem, (ushort)index, addToOpenConfigurator);

            // The row is inserted only after the configurator and dictionary accept the mapping.
            // The I/O parameter is created after the row exists, because its instance number is
            // counted from the rows.
            if (ok)
            {
                AddSubItemToParent(parentItem, receive, fullIndex, lastIndexPlusOne, selectedItem.Name, selectedItem.BitLength);
                ok = CreateIoInObjectDictionary(selectedItem, receive, lastIndexPlusOne);
            }
            // Both failure paths end in this single message; a configurator failure has already
            // shown its own.
            if (!ok)
            {
                APEEnvironment.MessageServiceWithKeys.Error(Resources.FailedToCreateParam);
            }
        }

        private void EditRxButtonClick(object sender, EventArgs e)
        {
            if (ReceivePdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                return;
            }

            var listItem = ReceivePdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;
            if (listItem == null)
            {
                return;
            }

            EditCheckableItem(listItem, true);
        }

        private void EditTxButtonClick(object sender, EventArgs e)
        {
            if (TransmitPdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                return;
            }

            var listItem = TransmitPdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;
            if (listItem == null)
            {
                return;
            }

            EditCheckableItem(listItem, false);
        }

        private void EditCheckableItem(CheckableListViewItem item, bool receive)
        {
            // Replaces a child row, at the same position, with the object chosen in the dialog.
            // The new object goes to the configurator and dictionary first. Only if that succeeds
            // is the old row's I/O parameter removed, its row dropped and its bits subtracted. The
            // new row is then inserted at the same list index with its own I/O parameter.
            var multiColumnCheckedListView = receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;
            var addMapping = new AddMapping(true, connectorEditor, receive, false);
            if (addMapping.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            var itemRepresentation = addMapping.ItemRepresentation;
            var fullIndex = item.SubItems[1].Text;
            var index = item.Index;
            var parentIndex = FindParentItemIndex(multiColumnCheckedListView, item);
            // Position is the offset from the channel row, so row 6 under a channel at 4 is
            // position 2.
            var realIndex = index - parentIndex;
            var parentItem = (CheckableListViewItem)multiColumnCheckedListView.Items[parentIndex];
            var ok = AddToObjectDictionary(itemRepresentation, parentItem, (ushort)realIndex);

            if (ok)
            {
                if (RemoveFromObjectDictionary(item.Text, fullIndex, receive, (ushort)realIndex))
                {
                    multiColumnCheckedListView.Items.RemoveAt(index);
                    // set the subtotal to be correct
                    var checkedListViewItem = (CheckableListViewItem)multiColumnCheckedListView.Items[parentIndex];
                    var bits = Utilities.ConvertToUInt(item.SubItems[NumberOfBitsColumn].Text);
                    // The channel total is lowered here, but its text is only rewritten when
                    // AddSubItemToParent adds the new row. For example, 48 bits minus an old
                    // 16-bit object plus a new 8-bit one shows 40.
                    checkedListViewItem.BitTotal -= (int)bits;
                }
            }



            if (ok)
            {
                var newFullIndex = itemRepresentation.Index + itemRepresentation.SubIndex;
                // Inserting at the old list index puts the replacement exactly where the removed
                // row was.
                AddSubItemToParent(parentItem, receive, newFullIndex, index, itemRepresentation.Name, itemRepresentation.BitLength);
                var newItem =
                    (CheckableListViewItem)multiColumnCheckedListView.Items[index];
                // The row is read back from the list so the instance lookup sees the inserted row.
                CreateIoInObjectDictionary(newItem, receive, index);
            }
        }

        private void MoveUpRxButtonClick(object sender, EventArgs e)
        {
            // An increment of -1 moves the selected row one place up, and 1 moves it one place
            // down.
            MoveSelectedItem(ReceivePdosMultiColumnCheckedList, -1, true);
        }

        private void MoveDownRxButtonClick(object sender, EventArgs e)
        {
            MoveSelectedItem(ReceivePdosMultiColumnCheckedList, 1, true);
        }

        private void MoveUpTxButtonClick(object sender, EventArgs e)
        {
            MoveSelectedItem(TransmitPdosMultiColumnCheckedList, -1, false);
        }

        private void MoveDownTxButtonClick(object sender, EventArgs e)
        {
            MoveSelectedItem(TransmitPdosMultiColumnCheckedList, 1, false);

        }

        private bool MoveSelectedItem(MultiColumnCheckedListView listView, int increment, bool receive)
        {

            var item = listView.SelectedItems[0] as CheckableListViewItem;
            if (item == null)
            {
                return false;
            }

            var ocInterface = OpenConfiguratorInterface.Instance;
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var nodeId = ObjectDictionary.GetSlaveNodeId(connectorEditor);
            // Offsets are relative to the channel row, so a row at list index 6 under a channel at
            // 4 moves from position 2 to 1 when moving up.
            var parentIndex = FindParentItemIndex(listView, item);
            var itemIndex = item.Index - parentIndex;
            var nextPosition = itemIndex + increment;
            // The channel number comes from the parent row's Parameter, set when channel rows are
            // built, rather than from its text.
            var channelNumber = ChannelNumber(((CheckableListViewItem)item.ParentItem).Parameter);
            var direction = receive ? Direction.Receive : Direction.Transmit;


            // The configurator is moved first. On any error the message is shown, and the list and
            // dictionary stay as they were.
            var errorCode = ocInterface.MovePdoMappingObject(networkId, (byte)nodeId, direction, channelNumber, (ushort)itemIndex, (ushort)nextPosition);
            if (errorCode != ErrorCode.OcSuccess)
            {
                APEEnvironment.MessageServiceWithKeys.Error("Cannot move item. Response: " + errorCode);
                return false;
            }

            // The dictionary is rewritten from the configurator, so its mapping sub-indices follow
            // the new order.
            WriteMappingToObjectDictionary(networkId, (byte)nodeId, channelNumber, receive);


            var itemToChange = listView.SelectedItems[0];
            // newIndex is computed before the removal. Moving down from 6, the row at 7 slides
            // into 6 and the item is inserted at 7, which swaps the two; moving up inserts at 5,
            // before the former neighbour.
            var newIndex = itemToChange.Index + increment;
            listView.Items.RemoveAt(itemToChange.Index);
            listView.Items.Insert(newIndex, itemToChange);

            return true;

        }

        private int GetLastIndexUnderCheckableItem(CheckableListViewItem item, MultiColumnCheckedListView listView)
        {
            // Returns the index just past the channel's last child. A channel at 4 with children
            // at 5 and 6 gives 7, and a childless channel at the end of the list gives the list's
            // count.
            var instancePosition = item.Index + 1;
            for (; instancePosition < listView.Items.Count;)
            {
                // while we have more 
                var currentItem = (CheckableListViewItem)listView.Items[instancePosition];
                if (currentItem.ParentItem == null)
                {
                    break;
                }

                instancePosition++;
            }
            return instancePosition;
        }
        #endregion

        #region Enabling and disabling the buttons
        private void ReceivePdosMultiColumnCheckedListSelectedIndexChanged(object sender, EventArgs e)
        {
            // The transmit buttons are switched off first; DisableAllButtons takes true for the
            // receive set and false for the transmit set.
            DisableAllButtons(false);
            // Clearing the other list only when this one has focus keeps a single selection across
            // both lists when the user clicks here.
            if (ReceivePdosMultiColumnCheckedList.Focused)
            {
                TransmitPdosMultiColumnCheckedList.SelectedItems.Clear();
            }
            if (ReceivePdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                DisableAllButtons(true);
                return;
            }

            var listItem = ReceivePdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;
            // EnableRxButtons with true leaves Add off and turns Edit, Delete and the move buttons
            // on.
            if (listItem == null)
            {
                EnableRxButtons(true, false);
                return;
            }

            // Read-only rows, such as default mappings, get no buttons.
            if (listItem.ReadOnly)
            {
                DisableAllButtons(true);
                return;
            }

            // A channel row may only receive new mappings. A child row gets edit, delete and move,
            // with moves then limited to its own channel.
            if (listItem.ParentItem == null)
            {
                EnableRxButtons(false, true);
                return;
            }
            //  else its a paramater
            EnableRxButtons(false, false);

            CheckForMoveUpMoveDownRxButtons(listItem);
        }

        private void TransmitPdosMultiColumnCheckedListSelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the receive handler: the receive buttons are switched off first, and the
            // receive selection is cleared when this list has focus.
            DisableAllButtons(true);
            if (TransmitPdosMultiColumnCheckedList.Focused)
            {
                ReceivePdosMultiColumnCheckedList.SelectedItems.Clear();
            }
            if (TransmitPdosMultiColumnCheckedList.SelectedItems.Count <= 0)
            {
                DisableAllButtons(false);
                return;
            }

            var listItem = TransmitPdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;
            if (listItem == null)
            {
                EnableTxButtons(true, false);
                return;
            }

            if (listItem.ReadOnly)
            {
                DisableAllButtons(false);
                return;
            }

            if (listItem.ParentItem == null)
            {
                EnableTxButtons(false, true);
                return;
            }

            EnableTxButtons(false, false);
            CheckForMoveUpMoveDownTxButtons(listItem);
        }

        /// <summary>
        /// The enable rx buttons.
        /// </summary>
        /// <param name="disableAll">
        /// The disable all.
        /// </param>
        /// <param name="parentItem">
        /// The parent Item.
        /// </param>
        private void EnableRxButtons(bool disableAll, bool parentItem)
        {
            // Add is on only for a channel row when disableAll is false, and the other four
            // buttons always take the opposite state. So (false, true) enables only Add, while
            // (false, false) and (true, either) enable everything but Add.
            var addEnable = !disableAll & parentItem;
            AddMappingRxButton.Enabled = addEnable;
            EditRxButton.Enabled = !addEnable;
            DeleteRxButton.Enabled = !addEnable;
            MoveUpRxButton.Enabled = !addEnable;
            MoveDownRxButton.Enabled = !addEnable;
        }

        /// <summary>
        /// The enable tx buttons.
        /// </summary>
        /// <param name="disableAll">
        /// The disable all.
        /// </param>
        /// <param name="parentItem">
        /// The parent Item.
        /// </param>
        private void EnableTxButtons(bool disableAll, bool parentItem)
        {
            // Same rule as EnableRxButtons, applied to the transmit buttons.
            var addEnable = !disableAll & parentItem;
            AddMappingTxButton.Enabled = addEnable;
            EditTxButton.Enabled = !addEnable;
            DeleteTxButton.Enabled = !addEnable;
            MoveUpTxButton.Enabled = !addEnable;
            MoveDownTxButton.Enabled = !addEnable;
        }

        /// <summary>
        /// Disables the all buttons available in each mapping table.
        /// </summary>
        /// <param name="receive">
        /// If this is the receive buttons.
        /// </param>
        private void DisableAllButtons(bool receive)
        {
            if (receive)
            {
                AddMappingRxButton.Enabled = false;
                EditRxButton.Enabled = false;
                DeleteRxButton.Enabled = false;
                MoveUpRxButton.Enabled = false;
                MoveDownRxButton.Enabled = false;
            }
            else
            {
                AddMappingTxButton.Enabled = false;
                EditTxButton.Enabled = false;
                DeleteTxButton.Enabled = false;
                MoveUpTxButton.Enabled = false;
                MoveDownTxButton.Enabled = false;
            }
        }

        /// <summary>
        /// The check for move up move down rx buttons.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        private void CheckForMoveUpMoveDownRxButtons(CheckableListViewItem item)
        {
            // A row directly under its channel row is already first in that channel, so it cannot
            // move up.
            if (FindParentItemIndex(ReceivePdosMultiColumnCheckedList, item) == item.Index - 1)
            {
                MoveUpRxButton.Enabled = false;
            }

            // FindNextParentItemIndex gives -1 for the last row, which turns moving down off. It
            // gives int.MaxValue when only children follow to the end, which leaves it on.
            // Otherwise it gives the next channel row's index, which blocks moving down when that
            // row is directly below.
            var nextIndex = FindNextParentItemIndex(ReceivePdosMultiColumnCheckedList, item);
            if (nextIndex <= 0 || nextIndex == item.Index + 1)
            {
                MoveDownRxButton.Enabled = false;
            }
        }

        /// <summary>
        /// The check for move up move down tx buttons.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        private void CheckForMoveUpMoveDownTxButtons(CheckableListViewItem item)
        {
            // Same limits as the receive check, applied to the transmit list.
            if (FindParentItemIndex(TransmitPdosMultiColumnCheckedList, item) == item.Index - 1)
            {
                MoveUpTxButton.Enabled = false;
            }

            var nextIndex = FindNextParentItemIndex(TransmitPdosMultiColumnCheckedList, item);
            if (nextIndex <= 0 || nextIndex == item.Index + 1)
            {
                MoveDownTxButton.Enabled = false;
            }
        }
        #endregion

        #region Mapping Deletion Methods
        private void DeleteRxButtonClick(object sender, EventArgs e)
        {
            var item = ReceivePdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;

            // don't delete the parent item
            if (item?.ParentItem == null)
            {
                return;
            }
            DeleteItem(item, true);
        }

        private void DeleteTxButtonClick(object sender, EventArgs e)
        {
            var item = TransmitPdosMultiColumnCheckedList.SelectedItems[0] as CheckableListViewItem;

            // don't delete the parent item
            if (item?.ParentItem == null)
            {
                return;
            }
            DeleteItem(item, false);
        }

        /// <summary>
        /// Deletes a list item from the check list box
        /// </summary>
        /// <param name="item">the checked list box to delete from</param>
        /// <param name="receive">if this is a receive mapping</param>
        private void DeleteItem(CheckableListViewItem item, bool receive)
        {
            var multiColumnCheckedListView = receive ? ReceivePdosMultiColumnCheckedList : TransmitPdosMultiColumnCheckedList;

            var channelNumber = ChannelNumber((CheckableListViewItem)item.ParentItem);
            var direction = receive ? Direction.Receive : Direction.Transmit;

            // Rows with a non-zero default value are never deleted, and nothing is reported.
            if (item.DefaultValuePresent)
            {
                return;
            }

            // OC
            if (RemovePdoFromMapping(item, direction, channelNumber))
            {
                // RemovePdoFromMapping returns true on failure, after showing an error, so nothing
                // else is changed when the configurator refuses.
                return;
            }

            var name = item.Text;
            var indexSubIndex = item.SubItems[1].Text;


            // Remove from OD
            var index = item.Index;
            var parentIndex = FindParentItemIndex(multiColumnCheckedListView, item);
            var realIndex = index - parentIndex;
            // The I/O parameter instance is removed while the row is still in the list, because
            // the instance number is counted from the rows.
            RemoveFromObjectDictionary(name, indexSubIndex, receive, (ushort)realIndex);


            // Followers in the same channel move up one position each in the configurator. If one
            // move fails, the row stays in the list and the rest of the update is skipped.
            if (!MoveAllItemsUp(multiColumnCheckedListView, item, direction, channelNumber))
            {
                return;
            }

            // get the nodeId and network id
            var nodeId = ObjectDictionary.GetNodeId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            WriteMappingToObjectDictionary(networkId, nodeId, channelNumber, receive);
            var parentIndexFinal = FindParentItemIndex(multiColumnCheckedListView, item);
            var parentListViewItem = (CheckableListViewItem)multiColumnCheckedListView.Items[parentIndexFinal];
            var bitLengthText = item.SubItems[NumberOfBitsColumn].Text;
            // The channel total is lowered by the deleted row's bits, and its text is rewritten.
            parentListViewItem.BitTotal -= (int)Utilities.ConvertToUInt(bitLengthText);
            parentListViewItem.SubItems[NumberOfBitsColumn].Text = parentListViewItem.BitTotal.ToString();


            // Rows with the same name and object text are the I/O instances of one object; the
            // deleted row is still among them.
            var itemsWithSameName =
                multiColumnCheckedListView.Items.Cast<CheckableListViewItem>().Where(
                    clvi => clvi.Text == name && clvi.SubItems[1].Text == indexSubIndex).ToList();



            byte instance = 0;
            var indices = item.SubItems[1].Text.Split(':');
            var objectIndex = Utilities.ConvertToUInt(indices[0]);
            var subObjectIndex = 0U;
            if (indices.Length > 1)
            {
                if (indices[1].StartsWith("16#"))
                {
                    subObjectIndex = Utilities.ConvertToUInt(indices[1]);
                }
            }

            // Instances below the deleted row are renumbered one lower. Example: matches at
            // offsets 1, 3 and 5 with 3 deleted: 1 and 3 are passed over, 5 is instance 3 and its
            // I/O id becomes instance 2. The instance-n id is passed first, matching the
            // old-then-new order used in CreateIoInstancesInObjectDictionary.
            foreach (var loopItem in itemsWithSameName)
            {
                instance++;
                var loopIndex = loopItem.Index - parentIndex;
                if (loopIndex > realIndex)
                {
                    // update the SDO list in the device editor
                    var newParam = ObjectDictionary.CalculateIoParameterId(objectIndex, subObjectIndex, direction == Direction.Transmit,
                                                     instance);
                    var oldParam = ObjectDictionary.CalculateIoParameterId(objectIndex, subObjectIndex, direction == Direction.Transmit,
                                                     (byte)(instance - 1));

                    ObjectDictionary.UpdateIoParameterId(connectorEditor, newParam, oldParam);
                }
            }

            // Once no child row remains and nothing is selected, the list's buttons are all
            // switched off.
            multiColumnCheckedListView.Items.Remove(item);
            if (multiColumnCheckedListView.SelectedItems.Count > 0 ||
                multiColumnCheckedListView.Items.Cast<CheckableListViewItem>().Any(localItem => localItem.ParentItem != null))
            {
                return;
            }

            DisableAllButtons(receive);
        }


        private bool RemovePdoFromMapping(CheckableListViewItem item, Direction direction, ushort channelNumber)
        {
            var nodeId = ObjectDictionary.GetSlaveNodeId(connectorEditor);
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var ocInterface = OpenConfiguratorInterface.Instance;
            // Position is the row's offset below its ParentItem, the same numbering used for
            // adding and moving.
            var realIndex = item.Index - item.ParentItem.Index;

            var errorCode = ocInterface.RemovePdoMapping(networkId, (byte)nodeId, direction, channelNumber, (ushort)realIndex);
            if (errorCode != ErrorCode.OcSuccess)
            {
                APEEnvironment.MessageServiceWithKeys.Error("Cannot remove item. Response: " + errorCode);
                return true;
            }
            return false;
        }

        private static ushort ChannelNumber(IParameter parentParameter)
        {
            // The last two characters of the index are parsed as hex, so 16#1801 gives 1.
            var index = parentParameter.SubElements[Index].Value;
            return ushort.Parse(index.Substring(index.Length - 2), NumberStyles.AllowHexSpecifier);
        }

        private static ushort ChannelNumber(CheckableListViewItem parentItem)
        {
            // Same rule applied to the channel row's text up to ':', so 16#1401: name gives 1.
            var index = parentItem.SubItems[0].Text.Split(':')[0];
            return ushort.Parse(index.Substring(index.Length - 2), NumberStyles.AllowHexSpecifier);
        }

        private bool MoveAllItemsUp(MultiColumnCheckedListView listView, CheckableListViewItem item, Direction direction, ushort channelNumber)
        {
            // Shifts each later child of the same channel one position up in the configurator,
            // filling the gap left by a removed entry. The removed row is still in the list, so
            // offsets are pre-delete: deleting position 2 of four moves 3 to 2, then 4 to 3. The
            // walk stops at the next channel row or the end of the list.
            if (listView.Items.Count <= item.Index + 1)
            {
                // no items further down the list to move up
                return true;
            }

            var loopItem = (CheckableListViewItem)listView.Items[item.Index + 1];

            // loop round until the loop item has no further children (is a parent item)
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var nodeId = ObjectDictionary.GetSlaveNodeId(connectorEditor);
            var ocInterface = OpenConfiguratorInterface.Instance;
            while (loopItem.ParentItem != null && loopItem.Index < listView.Items.Count)
            {
                var realIndex = loopItem.Index - loopItem.ParentItem.Index;

                // Move in OC
                var errorCode = ocInterface.MovePdoMappingObject(networkId, (byte)nodeId, direction, channelNumber, (ushort)realIndex, (ushort)(realIndex - 1));
                // The first failed move stops the walk and returns false, leaving earlier moves in
                // place.
                if (errorCode != ErrorCode.OcSuccess)
                {
                    APEEnvironment.MessageServiceWithKeys.Error("Failed moving item up " + loopItem.Parameter.SubElements[Index].Value +
                        " Response: " + errorCode);
                    return false;
                }

                if (loopItem.Index + 1 >= listView.Items.Count)
                {
                    break;
                }

                loopItem = (CheckableListViewItem)listView.Items[loopItem.Index + 1];
            }

            // After all moves succeed, the dictionary is rewritten from the configurator for this
            // channel.
            WriteMappingToObjectDictionary(networkId, (byte)nodeId, channelNumber, direction == Direction.Receive);
            return true;
        }

        private int FindParentItemIndex(MultiColumnCheckedListView listView, CheckableListViewItem item)
        {
            // Walks upwards from the row above until it reaches a row without ParentItem. The item
            // must be a child row below some channel row, since row 0 has no row above to read.
            var localParentItem = (CheckableListViewItem)listView.Items[item.Index - 1];
            while (localParentItem.ParentItem != null)
            {
                localParentItem = (CheckableListViewItem)listView.Items[localParentItem.Index - 1];
            }
            return localParentItem.Index;
        }


        private int FindNextParentItemIndex(MultiColumnCheckedListView listView, CheckableListViewItem item)
        {
            // A result of -1 means the item is the last row.
            if (listView.Items.Count <= item.Index + 1)
            {
                return -1;
            }
            var localParentItem = (CheckableListViewItem)listView.Items[item.Index + 1];
            while (localParentItem.ParentItem != null)
            {
                if (listView.Items.Count <= localParentItem.Index + 1)
                {
                    // int.MaxValue marks that only children follow to the end of the list, so
                    // there is no next channel row.
                    return int.MaxValue;
                }
                localParentItem = (CheckableListViewItem)listView.Items[localParentItem.Index + 1];
            }
            return localParentItem.Index;
        }
        #endregion

        /// <summary>
        /// The receive PDOs multi column checked list mouse down.
        /// Disables the receive buttons when an empty area of the list is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ReceivePdosMultiColumnCheckedListMouseDown(object sender, MouseEventArgs e)
        {
            if (ReceivePdosMultiColumnCheckedList.HitTest(e.Location).Location ==
                ListViewHitTestLocations.None)
            {
                DisableAllButtons(true);
            }
        }

        /// <summary>
        /// The transmit PDOs multi column checked list mouse down.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void TransmitPdosMultiColumnCheckedListMouseDown(object sender, MouseEventArgs e)
        {
            // Clicking empty space in the transmit list switches the transmit buttons off, as in
            // the receive list.
            if (TransmitPdosMultiColumnCheckedList.HitTest(e.Location).Location ==
                ListViewHitTestLocations.None)
            {
                DisableAllButtons(false);
            }
        }

        /// <summary>
        /// The slave pdo editor view load.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SlavePdoEditorViewLoad(object sender, EventArgs e)
        {
            // Tables are filled on Load, once the control is first shown, rather than in the
            // constructor.
            PopulateTheTables();
        }


        /// <summary>
        /// The get object and sub object index from item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="Tuple"/>.
        /// </returns>
        private static Tuple<uint, uint> GetObjectAndSubObjectIndexFromItem(CheckableListViewItem item)
        {
            // Channel rows keep their index in the name column before ':', and child rows keep it
            // in the object column.
            if (item.ParentItem == null)
            {
                return GetObjectAndSubObjectIndexFromFullString(item.SubItems[0].Text);
            }

            return GetObjectAndSubObjectIndexFromFullString(item.SubItems[1].Text);
        }

        /// <summary>
        /// The get object and sub object index from full string.
        /// </summary>
        /// <param name="fullIndexString">
        /// The full index string.
        /// </param>
        /// <returns>
        /// The <see cref="Tuple"/>.
        /// </returns>
        private static Tuple<uint, uint> GetObjectAndSubObjectIndexFromFullString(string fullIndexString)
        {
            // 16#6000:16#01 splits into 0x6000 and 1; text with no ':' gives sub-index 0.
            var splitObjects = fullIndexString.Split(':');
            var objectIndex = Utilities.ConvertToUInt(splitObjects[0]);
            var subObjectIndex = 0U;
            if (splitObjects.Length > 1)
            {
                subObjectIndex = Utilities.ConvertToUInt(splitObjects[1]);
            }

            return new Tuple<uint, uint>(objectIndex, subObjectIndex);
        }

        #region InitializeComponent
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                PowerlinkCodesysSystemInterface.NewSlaveObjectAdded -= PowerlinkCodesysSystemInterfaceNewSlaveObjectAdded;
                PowerlinkCodesysSystemInterface.NewSlaveObjectRemoved -= PowerlinkCodesysSystemInterfaceNewSlaveObjectRemoved;
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Column order matters: NumberOfBitsColumn and ReceiveFromColumn index the third and
        /// fourth columns.
        /// </summary>
        private MultiColumnCheckedListView ReceivePdosMultiColumnCheckedList;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private SplitContainer SplitContainerPanels;
        private ToolStrip ReceivePdoToolStrip;
        private ToolStripButton AddMappingRxButton;
        private ToolStripButton EditRxButton;
        private GroupBox ReceivePdoGroupBox;
        private ToolStripButton DeleteRxButton;
        private ToolStripButton MoveUpRxButton;
        private ToolStripButton MoveDownRxButton;
        private GroupBox TransmitPdosGroupBox;
        private ToolStrip TransmitPdosToolStrip;
        private ToolStripButton AddMappingTxButton;
        private ToolStripButton EditTxButton;
        private ToolStripButton DeleteTxButton;
        private ToolStripButton MoveUpTxButton;
        private ToolStripButton MoveDownTxButton;
        private MultiColumnCheckedListView TransmitPdosMultiColumnCheckedList;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlavePdoEditorView));
            this.SplitContainerPanels = new System.Windows.Forms.SplitContainer();
            this.ReceivePdoGroupBox = new System.Windows.Forms.GroupBox();
            this.ReceivePdoToolStrip = new System.Windows.Forms.ToolStrip();
            this.AddMappingRxButton = new System.Windows.Forms.ToolStripButton();
            this.EditRxButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteRxButton = new System.Windows.Forms.ToolStripButton();
            this.MoveUpRxButton = new System.Windows.Forms.ToolStripButton();
            this.MoveDownRxButton = new System.Windows.Forms.ToolStripButton();
            this.ReceivePdosMultiColumnCheckedList = new MelnoRio.Powerlink.ControlsAndDialogs.MultiColumnCheckedListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TransmitPdosGroupBox = new System.Windows.Forms.GroupBox();
            this.TransmitPdosToolStrip = new System.Windows.Forms.ToolStrip();
            this.AddMappingTxButton = new System.Windows.Forms.ToolStripButton();
            this.EditTxButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteTxButton = new System.Windows.Forms.ToolStripButton();
            this.MoveUpTxButton = new System.Windows.Forms.ToolStripButton();
            this.MoveDownTxButton = new System.Windows.Forms.ToolStripButton();
            this.TransmitPdosMultiColumnCheckedList = new MelnoRio.Powerlink.ControlsAndDialogs.MultiColumnCheckedListView();
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader7 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader8 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerPanels)).BeginInit();
            this.SplitContainerPanels.Panel1.SuspendLayout();
            this.SplitContainerPanels.Panel2.SuspendLayout();
            this.SplitContainerPanels.SuspendLayout();
            this.ReceivePdoGroupBox.SuspendLayout();
            this.ReceivePdoToolStrip.SuspendLayout();
            this.TransmitPdosGroupBox.SuspendLayout();
            this.TransmitPdosToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // SplitContainerPanels
            // 
            this.SplitContainerPanels.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SplitContainerPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainerPanels.Location = new System.Drawing.Point(0, 0);
            this.SplitContainerPanels.Name = "SplitContainerPanels";
            // 
            // SplitContainerPanels.Panel1
            // 
            this.SplitContainerPanels.Panel1.Controls.Add(this.ReceivePdoGroupBox);
            // 
            // SplitContainerPanels.Panel2
            // 
            this.SplitContainerPanels.Panel2.Controls.Add(this.TransmitPdosGroupBox);
            this.SplitContainerPanels.Size = new System.Drawing.Size(943, 549);
            this.SplitContainerPanels.SplitterDistance = 473;
            this.SplitContainerPanels.TabIndex = 1;
            // 
            // ReceivePdoGroupBox
            // 
            this.ReceivePdoGroupBox.Controls.Add(this.ReceivePdoToolStrip);
            this.ReceivePdoGroupBox.Controls.Add(this.ReceivePdosMultiColumnCheckedList);
            this.ReceivePdoGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReceivePdoGroupBox.Location = new System.Drawing.Point(0, 0);
            this.ReceivePdoGroupBox.Name = "ReceivePdoGroupBox";
            this.ReceivePdoGroupBox.Size = new System.Drawing.Size(469, 545);
            this.ReceivePdoGroupBox.TabIndex = 2;
            this.ReceivePdoGroupBox.TabStop = false;
            this.ReceivePdoGroupBox.Text = "Receive PDOs";
            // 
            // ReceivePdoToolStrip
            // 
            this.ReceivePdoToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ReceivePdoToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddMappingRxButton,
            this.EditRxButton,
            this.DeleteRxButton,
            this.MoveUpRxButton,
            this.MoveDownRxButton});
            this.ReceivePdoToolStrip.Location = new System.Drawing.Point(3, 16);
            this.ReceivePdoToolStrip.Name = "ReceivePdoToolStrip";
            this.ReceivePdoToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ReceivePdoToolStrip.Size = new System.Drawing.Size(463, 25);
            this.ReceivePdoToolStrip.TabIndex = 1;
            this.ReceivePdoToolStrip.Text = "toolStrip1";
            // 
            // AddMappingRxButton
            // 
            this.AddMappingRxButton.Enabled = false;
            this.AddMappingRxButton.Image = ((System.Drawing.Image)(resources.GetObject("AddMappingRxButton.Image")));
            this.AddMappingRxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddMappingRxButton.Name = "AddMappingRxButton";
            this.AddMappingRxButton.Size = new System.Drawing.Size(100, 22);
            this.AddMappingRxButton.Text = "Add Mapping";
            this.AddMappingRxButton.Click += new System.EventHandler(this.AddMappingRxButtonClick);
            // 
            // EditRxButton
            // 
            this.EditRxButton.Enabled = false;
            this.EditRxButton.Image = ((System.Drawing.Image)(resources.GetObject("EditRxButton.Image")));
            this.EditRxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EditRxButton.Name = "EditRxButton";
            this.EditRxButton.Size = new System.Drawing.Size(47, 22);
            this.EditRxButton.Text = "Edit";
            this.EditRxButton.ToolTipText = "Edit Receive PDO";
            this.EditRxButton.Click += new System.EventHandler(this.EditRxButtonClick);
            // 
            // DeleteRxButton
            // 
            this.DeleteRxButton.Enabled = false;
            this.DeleteRxButton.Image = ((System.Drawing.Image)(resources.GetObject("DeleteRxButton.Image")));
            this.DeleteRxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DeleteRxButton.Name = "DeleteRxButton";
            this.DeleteRxButton.Size = new System.Drawing.Size(60, 22);
            this.DeleteRxButton.Text = "Delete";
            this.DeleteRxButton.Click += new System.EventHandler(this.DeleteRxButtonClick);
            // 
            // MoveUpRxButton
            // 
            this.MoveUpRxButton.Enabled = false;
            this.MoveUpRxButton.Image = ((System.Drawing.Image)(resources.GetObject("MoveUpRxButton.Image")));
            this.MoveUpRxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveUpRxButton.Name = "MoveUpRxButton";
            this.MoveUpRxButton.Size = new System.Drawing.Size(75, 22);
            this.MoveUpRxButton.Text = "Move Up";
            this.MoveUpRxButton.Click += new System.EventHandler(this.MoveUpRxButtonClick);
            // 
            // MoveDownRxButton
            // 
            this.MoveDownRxButton.Enabled = false;
            this.MoveDownRxButton.Image = ((System.Drawing.Image)(resources.GetObject("MoveDownRxButton.Image")));
            this.MoveDownRxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveDownRxButton.Name = "MoveDownRxButton";
            this.MoveDownRxButton.Size = new System.Drawing.Size(91, 22);
            this.MoveDownRxButton.Text = "Move Down";
            this.MoveDownRxButton.Click += new System.EventHandler(this.MoveDownRxButtonClick);
            // 
            // ReceivePdosMultiColumnCheckedList
            // 
            this.ReceivePdosMultiColumnCheckedList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReceivePdosMultiColumnCheckedList.CheckOnClick = true;
            this.ReceivePdosMultiColumnCheckedList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.ReceivePdosMultiColumnCheckedList.EditingSubListitem = false;
            this.ReceivePdosMultiColumnCheckedList.FullRowSelect = true;
            this.ReceivePdosMultiColumnCheckedList.Location = new System.Drawing.Point(6, 44);
            this.ReceivePdosMultiColumnCheckedList.MultiSelect = false;
            this.ReceivePdosMultiColumnCheckedList.Name = "ReceivePdosMultiColumnCheckedList";
            this.ReceivePdosMultiColumnCheckedList.ReadOnly = false;
            this.ReceivePdosMultiColumnCheckedList.Size = new System.Drawing.Size(460, 498);
            this.ReceivePdosMultiColumnCheckedList.TabIndex = 0;
            this.ReceivePdosMultiColumnCheckedList.UseCompatibleStateImageBehavior = false;
            this.ReceivePdosMultiColumnCheckedList.View = System.Windows.Forms.View.Details;
            this.ReceivePdosMultiColumnCheckedList.SelectedIndexChanged += new System.EventHandler(this.ReceivePdosMultiColumnCheckedListSelectedIndexChanged);
            this.ReceivePdosMultiColumnCheckedList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ReceivePdosMultiColumnCheckedListMouseDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 126;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Object";
            this.columnHeader2.Width = 113;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Bit length";
            this.columnHeader3.Width = 73;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Receive from (Node ID)";
            this.columnHeader4.Width = 137;
            // 
            // TransmitPdosGroupBox
            // 
            this.TransmitPdosGroupBox.Controls.Add(this.TransmitPdosToolStrip);
            this.TransmitPdosGroupBox.Controls.Add(this.TransmitPdosMultiColumnCheckedList);
            this.TransmitPdosGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TransmitPdosGroupBox.Location = new System.Drawing.Point(0, 0);
            this.TransmitPdosGroupBox.Name = "TransmitPdosGroupBox";
            this.TransmitPdosGroupBox.Size = new System.Drawing.Size(462, 545);
            this.TransmitPdosGroupBox.TabIndex = 0;
            this.TransmitPdosGroupBox.TabStop = false;
            this.TransmitPdosGroupBox.Text = "Transmit PDOs";
            // 
            // TransmitPdosToolStrip
            // 
            this.TransmitPdosToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.TransmitPdosToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddMappingTxButton,
            this.EditTxButton,
            this.DeleteTxButton,
            this.MoveUpTxButton,
            this.MoveDownTxButton});
            this.TransmitPdosToolStrip.Location = new System.Drawing.Point(3, 16);
            this.TransmitPdosToolStrip.Name = "TransmitPdosToolStrip";
            this.TransmitPdosToolStrip.Size = new System.Drawing.Size(456, 25);
            this.TransmitPdosToolStrip.TabIndex = 0;
            this.TransmitPdosToolStrip.Text = "toolStrip1";
            // 
            // AddMappingTxButton
            // 
            this.AddMappingTxButton.Enabled = false;
            this.AddMappingTxButton.Image = ((System.Drawing.Image)(resources.GetObject("AddMappingTxButton.Image")));
            this.AddMappingTxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddMappingTxButton.Name = "AddMappingTxButton";
            this.AddMappingTxButton.Size = new System.Drawing.Size(100, 22);
            this.AddMappingTxButton.Text = "Add Mapping";
            this.AddMappingTxButton.Click += new System.EventHandler(this.AddMappingTxButtonClick);
            // 
            // EditTxButton
            // 
            this.EditTxButton.Enabled = false;
            this.EditTxButton.Image = ((System.Drawing.Image)(resources.GetObject("EditTxButton.Image")));
            this.EditTxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EditTxButton.Name = "EditTxButton";
            this.EditTxButton.Size = new System.Drawing.Size(47, 22);
            this.EditTxButton.Text = "Edit";
            this.EditTxButton.ToolTipText = "Edit the Transmit PDO";
            this.EditTxButton.Click += new System.EventHandler(this.EditTxButtonClick);
            // 
            // DeleteTxButton
            // 
            this.DeleteTxButton.Enabled = false;
            this.DeleteTxButton.Image = ((System.Drawing.Image)(resources.GetObject("DeleteTxButton.Image")));
            this.DeleteTxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DeleteTxButton.Name = "DeleteTxButton";
            this.DeleteTxButton.Size = new System.Drawing.Size(60, 22);
            this.DeleteTxButton.Text = "Delete";
            this.DeleteTxButton.Click += new System.EventHandler(this.DeleteTxButtonClick);
            // 
            // MoveUpTxButton
            // 
            this.MoveUpTxButton.Enabled = false;
            this.MoveUpTxButton.Image = ((System.Drawing.Image)(resources.GetObject("MoveUpTxButton.Image")));
            this.MoveUpTxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveUpTxButton.Name = "MoveUpTxButton";
            this.MoveUpTxButton.Size = new System.Drawing.Size(75, 22);
            this.MoveUpTxButton.Text = "Move Up";
            this.MoveUpTxButton.Click += new System.EventHandler(this.MoveUpTxButtonClick);
            // 
            // MoveDownTxButton
            // 
            this.MoveDownTxButton.Enabled = false;
            this.MoveDownTxButton.Image = ((System.Drawing.Image)(resources.GetObject("MoveDownTxButton.Image")));
            this.MoveDownTxButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveDownTxButton.Name = "MoveDownTxButton";
            this.MoveDownTxButton.Size = new System.Drawing.Size(91, 22);
            this.MoveDownTxButton.Text = "Move Down";
            this.MoveDownTxButton.Click += new System.EventHandler(this.MoveDownTxButtonClick);
            // 
            // TransmitPdosMultiColumnCheckedList
            // 
            this.TransmitPdosMultiColumnCheckedList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TransmitPdosMultiColumnCheckedList.CheckOnClick = false;
            this.TransmitPdosMultiColumnCheckedList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            this.TransmitPdosMultiColumnCheckedList.EditingSubListitem = false;
            this.TransmitPdosMultiColumnCheckedList.FullRowSelect = true;
            this.TransmitPdosMultiColumnCheckedList.Location = new System.Drawing.Point(0, 44);
            this.TransmitPdosMultiColumnCheckedList.MultiSelect = false;
            this.TransmitPdosMultiColumnCheckedList.Name = "TransmitPdosMultiColumnCheckedList";
            this.TransmitPdosMultiColumnCheckedList.ReadOnly = false;
            this.TransmitPdosMultiColumnCheckedList.Size = new System.Drawing.Size(456, 498);
            this.TransmitPdosMultiColumnCheckedList.TabIndex = 0;
            this.TransmitPdosMultiColumnCheckedList.UseCompatibleStateImageBehavior = false;
            this.TransmitPdosMultiColumnCheckedList.View = System.Windows.Forms.View.Details;
            this.TransmitPdosMultiColumnCheckedList.SelectedIndexChanged += new System.EventHandler(this.TransmitPdosMultiColumnCheckedListSelectedIndexChanged);
            this.TransmitPdosMultiColumnCheckedList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TransmitPdosMultiColumnCheckedListMouseDown);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Name";
            this.columnHeader5.Width = 126;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Object";
            this.columnHeader6.Width = 113;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Bit length";
            this.columnHeader7.Width = 73;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Send To (Node ID)";
            this.columnHeader8.Width = 137;
            // 
            // SlavePdoEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SplitContainerPanels);
            this.Name = "SlavePdoEditorView";
            this.Size = new System.Drawing.Size(943, 549);
            this.Load += new System.EventHandler(this.SlavePdoEditorViewLoad);
            this.SplitContainerPanels.Panel1.ResumeLayout(false);
            this.SplitContainerPanels.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerPanels)).EndInit();
            this.SplitContainerPanels.ResumeLayout(false);
            this.ReceivePdoGroupBox.ResumeLayout(false);
            this.ReceivePdoGroupBox.PerformLayout();
            this.ReceivePdoToolStrip.ResumeLayout(false);
            this.ReceivePdoToolStrip.PerformLayout();
            this.TransmitPdosGroupBox.ResumeLayout(false);
            this.TransmitPdosGroupBox.PerformLayout();
            this.TransmitPdosToolStrip.ResumeLayout(false);
            this.TransmitPdosToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
