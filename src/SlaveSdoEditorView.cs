/*
 * Keeps a list view of startup SDO entries in step with two stores: the connector's host parameter
 * set and the network configurator's per-node actual values. On load, entries already in the
 * project are listed without creating parameters. Add and Edit open an AddMapping dialog, create
 * the parameter, write the configurator value and insert a row at the lowest free line number.
 * In-place edits of the Value column write both stores, while Delete and Edit revert the
 * configurator value to its default and remove the parameter before a row is dropped. Move Up and
 * Move Down only reorder rows and then renumber the Line column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.ControlsAndDialogs;
using MelnoRio.Powerlink.OpenConfigurator;

namespace MelnoRio.Powerlink {
    public partial class SlaveSdoEditorView : UserControl, IEditorPage {
        /// <summary>
        /// Column positions must match the order in which the designer adds the column headers:
        /// Line, Index, Name, Value, Bit Length, Comments.
        /// </summary>
        private const int LineColumnIndex = 0;
        private const int IndexColumnIndex = 1;
        private const int NameColumnIndex = 2;
        private const int ValueColumnIndex = 3;
        private const int BitLengthColumnIndex = 4;
        private const int CommentsColumnIndex = 5;
        /// <summary>
        /// Source of the connector, the associated device object and the context handed to
        /// AddMapping and ObjectDictionary; every write on this page goes through it.
        /// </summary>
        private readonly IConnectorEditor connectorEditor;
        
        //These are needed to create the SDOs
        public SlaveSdoEditorView( IConnectorEditor editor) {
            // One hidden TextBox is attached through Tag to the Value and Comments columns only,
            // so only those two are edited in place. Edits come back through SubItemEndEditing.
            // The item buttons stay disabled until a row is selected.
            InitializeComponent();
            connectorEditor = editor;
            //http://stackoverflow.com/questions/950275/enabling-disabling-a-textbox-in-a-listview-columns
            var textBox = new TextBox {Visible = false, Parent = this};
            SdoListView.Columns[ValueColumnIndex].Tag = textBox;
            SdoListView.Columns[CommentsColumnIndex].Tag = textBox;
            SdoListView.SubItemEndEditing += SubItemEdited;
            EnableItemDependantButtons(false);
        }

        public string PageName => "SDOs";

        public Icon Icon => null;

        public Control Control => this;

        /// <summary>
        ///     This event is not bubbled up through the ListView, the editing is propagated to this level instead
        ///     Handles the SDO value list editting - writes value to the HostParameterSet and to ActualValue in OpenConfigurator
        /// </summary>
        private void SubItemEdited(
            object sender,
            SubItemEditingEventArgs subItemEditingEventArgs) {
            // Comments stay in their cell; only the Value column is written to the stores.
            if (subItemEditingEventArgs.SubItem != ValueColumnIndex) {
                return;
            }
            //Write to the Host's ParameterSet
            var objectIndexSubIndex = new ObjectIndexSubIndex(subItemEditingEventArgs.Item.SubItems[IndexColumnIndex].Text);
            // The Index column text is parsed back into index and sub-index, so that column must
            // keep the exact text written by AddItemsToSdoList.
            var valueToWrite = subItemEditingEventArgs.DisplayText;
            var connector = connectorEditor.ConnectorEditorFrame
                .GetConnector(connectorEditor.ConnectorId, true);
            var parameterSet = connector.HostParameterSet;
            // Parameter id packs the object index into bits 8 and up over a 0x05000000 base, with
            // the sub-index in the low byte. Example: index 0x1400, sub-index 0x02 gives
            // 0x05140002.
            var parameterId = 0x0500_0000u
                                      | ((objectIndexSubIndex.ObjectIndex) << 8)
                                      | (objectIndexSubIndex.SubObjectIndex);
            // A value the configurator refuses is reported back through Cancel and is not written
            // to the parameter set.
            subItemEditingEventArgs.Cancel = !WriteActualValueToOpenConfigurator(
                objectIndexSubIndex,
                valueToWrite);
            if (!subItemEditingEventArgs.Cancel) {
                parameterSet.GetParameter(parameterId).Value = valueToWrite;
            }
        }

        private void AddSdoButtonClick(object sender, EventArgs e) {
            // The indices already listed are passed to the dialog together with the connector
            // editor.
            var objectIndices = GetAllObjectIndices();
            var addSdoForm = new AddMapping(false, connectorEditor, objectIndices, true);
            if (addSdoForm.ShowDialog() != DialogResult.OK) { return; }
            var selectedSdo = addSdoForm.ItemRepresentation;
            AddItemsToSdoList(selectedSdo, false , true);
        }

        /// <summary>
        /// Value shown in the row: the configurator's imported actual value if there is one, else
        /// the item's Value, else its DefaultValue. With hasValue false and nothing imported,
        /// DefaultValue is shown. When createParameter is true, a failed configurator write or
        /// parameter creation returns before any row is added. lineNumber, when given, places the
        /// row at that line; otherwise the lowest free line is used.
        /// </summary>
        private void AddItemsToSdoList(ObjectDictionaryItemRepresentation itemValues, bool hasValue, bool createParameter, int? lineNumber=null) {
            if (itemValues == null) { return; }
            var indexCombined = itemValues.Index + itemValues.SubIndex;

            var importedActualValue = ImportedActualValue(itemValues);
            if (!string.IsNullOrEmpty(importedActualValue)) {
                hasValue = true;
            }

            // Only reached for new parameters whose configurator object already holds an actual
            // value. In that case that value, which the row and the parameter take, is written to
            // the configurator first.
            if (createParameter && !string.IsNullOrEmpty(importedActualValue)) {
                if (!WriteActualValueToOpenConfigurator(itemValues.ObjectIndex, importedActualValue)) {
                    return;
                }
            }

            var currentValue = string.IsNullOrEmpty(importedActualValue) ? 
                string.IsNullOrEmpty(itemValues.Value) ? itemValues.DefaultValue : itemValues.Value : importedActualValue;

            if (createParameter &&
                !CreateSdoObjectInObjectDictionary(itemValues.Index, itemValues.SubIndex ,itemValues.VariableType, itemValues.Name, currentValue)) {
                return;
            }
            // Line texts are parsed as integers, so every row's first column must hold a number.
            var maxLineNumber = SdoListView.Items.Count <= 0
                                    ? 0
                                    : SdoListView.Items.Cast<ListViewItem>()
                                                 .Max(item => int.Parse(item.Text));
            var lineNumberToUse = lineNumber ?? Enumerable.Range(1, maxLineNumber+1)
                                                          .Except(
                                                              SdoListView.Items.Cast<ListViewItem>()
                                                                         .Select(item => int.Parse(item.Text)))
                                                          .Min();
            var value = hasValue ? currentValue : itemValues.DefaultValue;
            var listViewItem = new ListViewItem(lineNumberToUse.ToString());
            listViewItem.SubItems.Add(indexCombined);
            listViewItem.SubItems.Add(itemValues.Name);
            listViewItem.SubItems.Add(value);
            listViewItem.SubItems.Add(itemValues.BitLength.ToString());
            // Comments start empty and are never written to either store.
            listViewItem.SubItems.Add(string.Empty);
            SdoListView.Items.Insert(lineNumberToUse - 1, listViewItem);
            ResizeColumns();
        }

        /// <summary>
        /// Looks the object up in the configurator's object list by matching the first two bytes of
        /// its index against ObjectIndex. Returns false when there is no configurator instance,
        /// importer, object list or matching object. Objects without a sub-index are written
        /// directly. Otherwise a sub-object whose first subIndex byte matches must exist, or
        /// nothing is written.
        /// </summary>
        private bool WriteActualValueToOpenConfigurator(ObjectIndexSubIndex objectIndexSubIndex, string valueToWrite) {
            var deviceObject = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            var guid = deviceObject.MetaObject.ObjectGuid;
            var nodeId = ObjectDictionary.GetNodeId(deviceObject);
            var networkId = OpenConfiguratorInterface.NetworkId(deviceObject);
            var instance = OpenConfiguratorInterface.Instance;
            var objectList = instance?.GetFileImporter(guid)?.GetObjectList();
            var obj = objectList?
                        .FirstOrDefault(candidate => BitConverter.ToUInt16(candidate.index, 0) == objectIndexSubIndex.ObjectIndex);
            if (obj == null) {
                return false;
            }

            if (!objectIndexSubIndex.HasSubIndex) {
                return instance.SetObjectActualValue(networkId, nodeId, objectIndexSubIndex.ObjectIndex, valueToWrite) ==
                       ErrorCode.Success;
            }
            if ((obj.SubObject == null) || (obj.SubObject.Length < 1)) {
                return false;
            }

            var subObject = obj.SubObject.FirstOrDefault(subObj => subObj.subIndex[0] == objectIndexSubIndex.SubObjectIndex);
            if (subObject == null) { return false;}
            return instance.SetSubObjectActualValue(networkId, nodeId, objectIndexSubIndex.ObjectIndex,
                              (byte) objectIndexSubIndex.SubObjectIndex, valueToWrite) ==
                          ErrorCode.Success;
        }

        /// <summary>
        ///     Loads ActualValue from OpenConfigurator
        /// </summary>
        private string ImportedActualValue(ObjectDictionaryItemRepresentation item) {
            var instance = OpenConfiguratorInterface.Instance;
            var guid = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject
                                                                                          .ObjectGuid;
            var objectList = instance?.GetFileImporter(guid)?.GetObjectList();
            var obj = objectList?
                        .FirstOrDefault(candidate => BitConverter.ToUInt16(candidate.index, 0) == item.ObjectIndex.ObjectIndex);
            if (obj == null) {
                return null;
            }

            if (!item.ObjectIndex.HasSubIndex) {
                return obj.actualValue;
            }
            if ((obj.SubObject == null) || (obj.SubObject.Length < 1)) {
                return null;
            }

            var subObject = obj.SubObject.FirstOrDefault(subObj => subObj.subIndex[0] == item.ObjectIndex.SubObjectIndex);
            return subObject?.actualValue;
        }

        /// <summary>
        ///     Creates Sdo parameter into the MN devices host ObjectDictionary
        /// </summary>
        private bool CreateSdoObjectInObjectDictionary(string index, string subIndex, string dataType, string name, string value) {
            // An empty sub-index becomes 0, so objects without a sub-index are created as
            // sub-index 0.
            var uintIndex = Utilities.ConvertToUInt(index);
			var uintSubIndex = string.IsNullOrEmpty(subIndex) ? 0 : Utilities.ConvertToUInt(subIndex);
			return ObjectDictionary.CreateSdoParameter(connectorEditor, uintIndex, uintSubIndex,name, dataType, value);
        }

        private List<ObjectIndexSubIndex> GetAllObjectIndices() {
            return SdoListView.Items
                                 .Cast<ListViewItem>()
                                 .Select(item => item.SubItems[IndexColumnIndex].Text)
                                 .Select(indexString => new ObjectIndexSubIndex(indexString))
                                 .ToList();
        }

        private void SlaveSdoEditorViewResize(object sender, EventArgs e) {
            ResizeColumns();
        }

        /// <summary>
        /// Width -2 sizes a column to its header and -1 to its content. Name is content-sized only
        /// when rows exist. Comments takes what remains of the list width after the other five
        /// columns and a 4-pixel margin.
        /// </summary>
        private void ResizeColumns() {
            SdoListView.Columns[LineColumnIndex].Width = -2;
            SdoListView.Columns[IndexColumnIndex].Width = -2;
            SdoListView.Columns[NameColumnIndex].Width = SdoListView.Items.Count <= 0 ? -2 : -1;
            SdoListView.Columns[ValueColumnIndex].Width = -2;
            SdoListView.Columns[BitLengthColumnIndex].Width = -2;
            var width = SdoListView.Width
                        - 4
                        - SdoListView.Columns[LineColumnIndex].Width
                        - SdoListView.Columns[IndexColumnIndex].Width
                        - SdoListView.Columns[NameColumnIndex].Width
                        - SdoListView.Columns[ValueColumnIndex].Width
                        - SdoListView.Columns[BitLengthColumnIndex].Width;
            SdoListView.Columns[CommentsColumnIndex].Width = width;
        }

        private void SlaveSdoEditorViewLoad(object sender, EventArgs e) {
            ResizeColumns();
            // Sizing runs once before loading, and AddItemsToSdoList resizes again after each row.
            LoadItemsFromObjectDictionary();
        }

        private void LoadItemsFromObjectDictionary() {
            // Entries found here already exist in the project, so createParameter is false and
            // only rows are added. hasValue is true, so each row shows its stored value rather
            // than the default.
            var sdoDialog = new AddMapping(false, connectorEditor, true, true);
            var objectsToAdd = sdoDialog.GetSdoObjectsInProject(connectorEditor);
            foreach (var item in objectsToAdd) {
                AddItemsToSdoList(item,true, false);
            }
        }

        private void SdoListViewItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            EnableItemDependantButtons(SdoListView.SelectedItems.Count > 0);
            // Move buttons are turned off at the ends of the list so a row cannot be moved past
            // the first or last position.
            if (SdoListView.Items[0].Selected) {
                MoveUpButton.Enabled = false;
            }
            if (SdoListView.Items[SdoListView.Items.Count-1].Selected) {
                MoveDownButton.Enabled = false;
            }
        }

        private void EnableItemDependantButtons(bool enable) {
            EditButton.Enabled = enable;
            MoveUpButton.Enabled = enable;
            MoveDownButton.Enabled = enable;
            DeleteButton.Enabled = enable;
        }

        /// <summary>
        /// A row is dropped only when its reset and parameter removal both succeed. Rows that fail
        /// stay listed, and the survivors are renumbered afterwards.
        /// </summary>
        private void DeleteButtonClick(object sender, EventArgs e) {
            foreach (ListViewItem listViewItem in SdoListView.SelectedItems) {
                if (RemoveSdoFromObjectDictionary(listViewItem.SubItems[IndexColumnIndex].Text)) {
                    SdoListView.Items.Remove(listViewItem);
                }

            }
            ReorderList();
        }

        /// <summary>
        /// Resets the value back to default value.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool RemoveSdoFromObjectDictionary(string index) {
            if (string.IsNullOrEmpty(index)) {
                return false;
            }
            var objectIndexSubIndex = new ObjectIndexSubIndex(index);
            var defaultValue = GetDefaultValue(objectIndexSubIndex.ObjectIndex, objectIndexSubIndex.SubObjectIndex, objectIndexSubIndex.HasSubIndex);
            if (!WriteActualValueToOpenConfigurator(objectIndexSubIndex, defaultValue)) {
                return false;
            }
            return ObjectDictionary.RemoveSdoParameter(connectorEditor, objectIndexSubIndex.ObjectIndex, objectIndexSubIndex.SubObjectIndex);
        }

        /// <summary>
        /// This returns the DefaultValue of an SDO.
        /// </summary>
        private string GetDefaultValue(uint objectIndex, uint subObjectIndex,bool hasSubObject) {
            var instance = OpenConfiguratorInterface.Instance;
            var guid = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            var objectList = instance?.GetFileImporter(guid)?.GetObjectList();
            var obj = objectList?.FirstOrDefault(candidate => BitConverter.ToUInt16(candidate.index, 0) == objectIndex);
            if (!hasSubObject) {
                return obj != null ? obj.defaultValue : string.Empty;
            }
            var subObject = obj?.SubObject?.FirstOrDefault(subObj => subObj.subIndex[0] == subObjectIndex);
            return subObject != null ? subObject.defaultValue : string.Empty;
        }

        private void MoveUpButtonClick(object sender, EventArgs e) {
            //No need to do anything as there is no segment to move up
            if (SdoListView.SelectedItems.Count != 1) {
                return;
            }

            if (SdoListView.Items[0].Selected) {
                MoveUpButton.Enabled = false;
                return;
            }

            var selectedItem = SdoListView.SelectedItems[0];
            // The target position is taken before RemoveAt, because a removed item no longer has a
            // position in the list.
            var newIndex = selectedItem.Index - 1; 
            SdoListView.Items.RemoveAt(selectedItem.Index);
            SdoListView.Items.Insert(newIndex, selectedItem);
            ReorderList();
        }

        /// <summary>
        /// Writes in the correct sequential order
        /// </summary>
        private void ReorderList() {
            foreach (ListViewItem listViewItem in SdoListView.Items) {
                listViewItem.SubItems[LineColumnIndex].Text = (listViewItem.Index + 1).ToString();
            }
        }

        private void MoveDownButtonClick(object sender, EventArgs e) {
            //No need to do anything as there is no segment to move down
            if (SdoListView.SelectedItems.Count !=1) {
                return;
            }
            if (SdoListView.Items[SdoListView.Items.Count-1].Selected) {
                MoveDownButton.Enabled = false;
                return;
            }

            var selectedItem = SdoListView.SelectedItems[0];
            // Captured before removal for the same reason as in MoveUpButtonClick.
            var newIndex = selectedItem.Index + 1;
            SdoListView.Items.RemoveAt(selectedItem.Index);
            SdoListView.Items.Insert(newIndex, selectedItem);
            ReorderList();
        }

        private void EditButtonClick(object sender, EventArgs e) {
            if (SdoListView.SelectedItems.Count <= 0) {
                return;
            }
            var objectIndices = GetAllObjectIndices();
            // The replacement SDO is chosen in the same dialog used by Add.
            var addSdoForm = new AddMapping(false, connectorEditor,objectIndices, true);
            if (addSdoForm.ShowDialog() != DialogResult.OK) { return; }
            var selectedSdo = addSdoForm.ItemRepresentation;
            var selectedListViewItem = SdoListView.SelectedItems[0];
            var index = int.Parse(selectedListViewItem.SubItems[LineColumnIndex].Text);
            // The replacement row is inserted at the selected row's line number, which pushes the
            // selected row down by one. Only when that row was added is the old SDO reset, and its
            // row removed only if that succeeds. The Line column is not renumbered here.
            var rowCount = SdoListView.Items.Count;
            AddItemsToSdoList(selectedSdo, false , true, index);
            if (SdoListView.Items.Count > rowCount &&
                RemoveSdoFromObjectDictionary(selectedListViewItem.SubItems[IndexColumnIndex].Text)) {
                SdoListView.Items.Remove(selectedListViewItem);
            }
        }
    }
}
