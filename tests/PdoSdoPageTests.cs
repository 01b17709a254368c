using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Controls.Controls;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.ControlsAndDialogs;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    // Device files made from the example's, as a vendor would ship a variant, installed once for the run.
    internal static class Variants
    {
        // The example CN from the plug-in's own vendor with a second startup SDO object (0x2001, limits 0..100), a second
        // RPDO object (0x6201/01, 16 bits) and room for three receive mappings.
        public static readonly string Cn = Install("cn.xdd", "Example IO CN", "Example IO CN Plus", "<vendorName>Example Vendor</vendorName>", "<vendorName>MelnoRio</vendorName>",
            "defaultValue=\"0x0008000000016200\" PDOmapping=\"no\"/>", "defaultValue=\"0x0008000000016200\" PDOmapping=\"no\"/>" + Mapping(2) + Mapping(3),
            "</ObjectList>", "<Object index=\"2001\" name=\"OutputMode_U16\" objectType=\"7\" dataType=\"0006\" accessType=\"rw\" defaultValue=\"0\" PDOmapping=\"no\" lowLimit=\"0\" highLimit=\"100\"/>" +
                             "<Object index=\"6201\" name=\"AnalogOutput_00h_AU16\" objectType=\"8\"><SubObject subIndex=\"00\" name=\"NumberOfEntries\" objectType=\"7\" dataType=\"0005\" accessType=\"const\" defaultValue=\"1\" PDOmapping=\"no\"/>" +
                             "<SubObject subIndex=\"01\" name=\"AnalogOutput\" objectType=\"7\" dataType=\"0006\" accessType=\"rw\" defaultValue=\"0\" PDOmapping=\"RPDO\"/></Object></ObjectList>");

        // The example CN with its receive channel at 0x140A, a record whose writable entry takes its type from a parameter
        // (no dataType), and an SDO object whose given actual value lies outside its limits.
        public static readonly string CnWide = Install("cn.xdd", "Example IO CN", "Example IO CN Wide", "index=\"1400\"", "index=\"140A\"", "index=\"1600\"", "index=\"160A\"",
            "</ObjectList>", "<Object index=\"2002\" name=\"Settings_REC\" objectType=\"9\"><SubObject subIndex=\"00\" name=\"NumberOfEntries\" objectType=\"7\" dataType=\"0005\" accessType=\"const\" defaultValue=\"1\" PDOmapping=\"no\"/>" +
                             "<SubObject subIndex=\"01\" name=\"Setting\" objectType=\"7\" accessType=\"rw\" uniqueIDRef=\"UID_Setting\" PDOmapping=\"no\"/></Object>" +
                             "<Object index=\"2003\" name=\"Gain_U8\" objectType=\"7\" dataType=\"0005\" accessType=\"rw\" defaultValue=\"1\" actualValue=\"50\" PDOmapping=\"no\" lowLimit=\"0\" highLimit=\"10\"/></ObjectList>");

        // The example module with a plain object Counter_U8 (0x0003, actual value 5) listed first, NumberOfEntries
        // sub-objects without a data type, and its Advanced group shown as a level of its own.
        public static readonly string PlainModule = Install("child.xdd", "Example DI8 Module", "Example DI8 Plain",
            "<Object index=\"0001\"", "<Object index=\"0003\" rangeSelector=\"CFG_Range\" name=\"Counter_U8\" objectType=\"7\" dataType=\"0005\" accessType=\"rw\" defaultValue=\"0\" actualValue=\"5\" PDOmapping=\"no\"/><Object index=\"0001\"",
            "name=\"NumberOfEntries\" objectType=\"7\" dataType=\"0005\"", "name=\"NumberOfEntries\" objectType=\"7\"",
            "conditionalValue=\"2\"", "conditionalValue=\"2\" groupLevelVisible=\"true\"");

        public static string Install(string file, string product, string newProduct, params string[] replacements)
        {
            var text = File.ReadAllText(Path.Combine(PlugInHost.Devices, file)).Replace($"<productName>{product}</productName>", $"<productName>{newProduct}</productName>");
            for (var i = 0; i < replacements.Length; i += 2) text = text.Replace(replacements[i], replacements[i + 1]);
            var path = Path.Combine(Path.GetTempPath(), "plk-tests", "variants", newProduct.Replace(' ', '_') + Path.GetExtension(file));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return PlugInHost.Host.InstallDeviceFile(path).DeviceIdentification.Id;
        }

        private static string Mapping(int sub) =>
            $"<SubObject subIndex=\"0{sub}\" name=\"ObjectMapping_0{sub}h\" objectType=\"7\" dataType=\"001B\" accessType=\"rw\" defaultValue=\"0x0000000000000000\" PDOmapping=\"no\"/>";
    }

    public class PdoSdoPageTests
    {
        private static ToolStripItem Button(IEditorPage page, string name) => (ToolStripItem)Ui.Field(page, name);

        private static IParameter Io(long id) => PlugInHost.Connector("CN1", 55555).HostParameterSet.GetParameter(id);

        // The CN's receive mapping 0x1600 in the core: index/sub-index@bit offset of each entry, by position.
        private static string[] RxMapping() => Enumerable.Range(1, (int)Ui.Number(Ui.Core("CN1", 0x1600, 0)))
            .Select(sub => Ui.Number(Ui.Core("CN1", 0x1600, sub))).Select(entry => $"{entry & 0xFFFF:X4}/{(entry >> 16) & 0xFF:X2}@{(entry >> 32) & 0xFFFF}").ToArray();

        // The AddMapping dialog is never shown (it is modal); its list gets a window so that a selection is reported.
        private static ListViewItem[] Offered(AddMapping dialog)
        {
            var tree = (TreeTableView)dialog.Controls.Find("ObjectModelTreeTableView", true).Single();
            _ = tree.Handle;
            return tree.Items.Cast<ListViewItem>().ToArray();
        }

        // What the dialog hands back when the user picks the row of that index.
        private static ObjectDictionaryItemRepresentation Pick(AddMapping dialog, string index)
        {
            Offered(dialog).First(item => item.Text.Trim().StartsWith(index)).Selected = true;
            return dialog.ItemRepresentation;
        }

        // The page in a shown window, where its lists read the mouse position themselves on a click.
        private static Form Show(IEditorPage page)
        {
            var form = new Form { Width = 1000, Height = 700 };
            form.Controls.Add(page.Control);
            form.Show();
            return form;
        }

        private static void Click(ListView list, ListViewItem item, int column)
        {
            var cell = item.SubItems[column].Bounds;
            Cursor.Position = list.PointToScreen(new System.Drawing.Point(cell.X + 5, cell.Y + 3));
            Ui.Call(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 3, 0));
        }

        [Fact]
        public void PdoPageListsAddsMovesAndDeletesMappingsWithTheirIoParameters()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(Variants.Cn, "MN", "CN1");
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN2");
            var editor = PlugInHost.Host.OpenEditor("CN1");
            var page = editor.Page("PDOs");
            var rx = page.Get<MultiColumnCheckedListView>("ReceivePdosMultiColumnCheckedList");
            var tx = page.Get<MultiColumnCheckedListView>("TransmitPdosMultiColumnCheckedList");
            string[] Rows(ListView list) => list.Items.Cast<ListViewItem>().Select(i => $"{i.Text}|{i.SubItems[1].Text}|{i.SubItems[2].Text}").ToArray();
            Assert.Equal(new[] { "16#1400: PDO_RxCommParam_00h_REC||8", "DigitalOutput|16#6200:16#01|8" }, Rows(rx));
            Assert.Equal(new[] { "16#1800: PDO_TxCommParam_00h_REC||8", "DigitalInput|16#6000:16#01|8" }, Rows(tx));

            // Add, as the dialog's result feeds the page: the analog output, then a second instance of the digital one.
            rx.Items[0].Selected = true;
            Assert.True(Button(page, "AddMappingRxButton").Enabled);
            var connectorEditor = (IConnectorEditor)Ui.Field(page, "connectorEditor");
            foreach (var index in new[] { "16#6201", "16#6200" })
                Ui.Call(page, "ParseParameterAndAddToView", true, rx.Items[0], Pick(new AddMapping(true, connectorEditor, true), index), true);
            Assert.Equal(new[] { "16#1400: PDO_RxCommParam_00h_REC||32", "DigitalOutput|16#6200:16#01|8", "AnalogOutput|16#6201:16#01|16", "DigitalOutput|16#6200:16#01|8" }, Rows(rx));
            Assert.Equal(new[] { "6200/01@0", "6201/01@8", "6200/01@24" }, RxMapping());
            Assert.Equal("'0x0010000800016201'", ObjectValue(0x02160002));
            // I/O parameters: output channels, the instance counted from 1 in bits 28 and up.
            Assert.Equal("AnalogOutput_I6201_S01", Io(0x04620101).VisibleName);
            Assert.Equal(ChannelType.Output, ((IParameter13)Io(0x14620001)).ChannelType);

            // Move the analog output up in front of the first digital one.
            rx.Items[2].Selected = true;
            Button(page, "MoveUpRxButton").PerformClick();
            Assert.Equal("AnalogOutput", rx.Items[1].Text);
            Assert.Equal(new[] { "6201/01@0", "6200/01@16", "6200/01@24" }, RxMapping());

            // Delete the first digital output: the one behind it moves up and takes over instance 1.
            rx.Items[2].Selected = true;
            Button(page, "DeleteRxButton").PerformClick();
            Assert.Equal(new[] { "16#1400: PDO_RxCommParam_00h_REC||24", "AnalogOutput|16#6201:16#01|16", "DigitalOutput|16#6200:16#01|8" }, Rows(rx));
            Assert.Equal(new[] { "6201/01@0", "6200/01@16" }, RxMapping());
            Assert.NotNull(Io(0x04620001));
            Assert.Null(Io(0x14620001));

            // Receive from CN2 instead of the MN's PReq: written to 0x1400/01 and shown when the page is opened again.
            rx.Items[0].Selected = true;
            var receiveFrom = (ComboBox)Ui.Field(page, "comboBox");
            receiveFrom.SelectedItem = "CN2: 2";
            Assert.Equal("2", Ui.Core("CN1", 0x1400, 1));
            PlugInHost.Host.CloseEditor(editor);
            rx = PlugInHost.Host.OpenEditor("CN1").Page("PDOs").Get<MultiColumnCheckedListView>("ReceivePdosMultiColumnCheckedList");
            Assert.Equal("CN2: 2", rx.Items[0].SubItems[3].Text);
            Assert.Equal(3, rx.Items.Count);
        }

        [Fact]
        public void ReceiveChannelAboveNineIsListedAndItsRowsAreDecidedByTheirOwnState()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(Variants.CnWide, "MN", "CN1");
            var editor = PlugInHost.Host.OpenEditor("CN1");
            var page = editor.Page("PDOs");
            var rx = page.Get<MultiColumnCheckedListView>("ReceivePdosMultiColumnCheckedList");
            Assert.Equal(new[] { "16#140A: PDO_RxCommParam_00h_REC", "DigitalOutput" }, rx.Items.Cast<ListViewItem>().Select(i => i.Text));

            // The check box of the channel row stays set while it maps an object, whichever row is selected.
            var check = new ItemCheckEventArgs(0, CheckState.Unchecked, CheckState.Checked);
            Ui.Call(rx, "OnItemCheck", check);
            rx.Items[1].Selected = true;
            Ui.Call(rx, "OnItemCheck", check);
            Assert.Equal(CheckState.Checked, check.NewValue);

            // Escape closes the receive-from editor; a read-only list opens none on a click.
            var form = Show(page);
            var receiveFrom = (ComboBox)Ui.Field(page, "comboBox");
            rx.Items[0].Selected = true;
            Ui.Call(rx, "StartEditing", receiveFrom, rx.Items[0], 3);
            Ui.Call(rx, "EditControlKeyPress", receiveFrom, new KeyPressEventArgs((char)Keys.Escape));
            Assert.False(receiveFrom.Visible);
            rx.ReadOnly = true;
            Click(rx, rx.Items[0], 3);
            Assert.False(receiveFrom.Visible);

            // Deleting the mapped object empties 0x160A.
            rx.ReadOnly = false;
            rx.Items[1].Selected = true;
            Button(page, "DeleteRxButton").PerformClick();
            Assert.Equal(0UL, Ui.Number(Ui.Core("CN1", 0x160A, 0)));

            // A closed page no longer follows the network's nodes.
            PlugInHost.Host.CloseEditor(editor);
            form.Dispose();
            var listed = receiveFrom.Items.Count;
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN3");
            Assert.Equal(listed, receiveFrom.Items.Count);
        }

        [Fact]
        public void SdoPageListsAddsEditsMovesAndDeletesStartupSdos()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(Variants.Cn, "MN", "CN1");
            var editor = PlugInHost.Host.OpenEditor("CN1");
            var page = editor.Page("SDOs");
            var list = page.Get<ListViewEditableColumns>("SdoListView");
            string[] Rows() => list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(5).Select(c => c.Text))).ToArray();
            Assert.Empty(Rows());

            // Add, as the dialog's result feeds the page; the dialog no longer offers what is listed.
            var connectorEditor = (IConnectorEditor)Ui.Field(page, "connectorEditor");
            Ui.Call(page, "AddItemsToSdoList", Pick(new AddMapping(false, connectorEditor, new List<ObjectIndexSubIndex>(), true), "16#2001"), false, true, null);
            var dialog = new AddMapping(false, connectorEditor, (List<ObjectIndexSubIndex>)Ui.Call(page, "GetAllObjectIndices"), true);
            Assert.Equal(new[] { "16#2000" }, Offered(dialog).Select(item => item.Text.Trim()));
            Ui.Call(page, "AddItemsToSdoList", Pick(dialog, "16#2000"), false, true, null);
            Assert.Equal(new[] { "1|16#2001|OutputMode_U16|0|16", "2|16#2000|InputFilter_U8|3|8" }, Rows());
            Assert.Equal("0", Sdo(0x2001).Value);
            Assert.Equal("InputFilter_U8", Sdo(0x2000).VisibleName);
            Assert.Equal("3", Ui.Core("CN1", 0x2000));

            // Edited in place: a value within the object's limits goes to host and core, one outside them is refused.
            foreach (var value in new[] { "42", "101" })
            {
                Ui.Call(list, "StartEditing", list.Columns[3].Tag, list.Items[0], 3);
                ((Control)list.Columns[3].Tag).Text = value;
                list.EndEditing(true);
            }
            Assert.Equal("42", list.Items[0].SubItems[3].Text);
            Assert.Equal("42", Sdo(0x2001).Value);
            Assert.Equal("42", Ui.Core("CN1", 0x2001));

            // Moves reorder the rows and their line numbers only.
            list.Items[1].Selected = true;
            Button(page, "MoveUpButton").PerformClick();
            Assert.Equal(new[] { "1|16#2000", "2|16#2001" }, Rows().Select(r => string.Join("|", r.Split('|').Take(2))));

            PlugInHost.Host.CloseEditor(editor);
            editor = PlugInHost.Host.OpenEditor("CN1");
            page = editor.Page("SDOs");
            list = page.Get<ListViewEditableColumns>("SdoListView");
            Assert.Equal(new[] { "16#2000|InputFilter_U8|3|8", "16#2001|OutputMode_U16|42|16" }, Rows().Select(r => r.Substring(2)).OrderBy(r => r));

            // Deleted: the core gets the default value back and the parameter goes.
            list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "16#2001").Selected = true;
            Button(page, "DeleteButton").PerformClick();
            Assert.Equal(new[] { "1|16#2000|InputFilter_U8|3|8" }, Rows());
            Assert.Null(Sdo(0x2001));
            Assert.Equal("0", Ui.Core("CN1", 0x2001));
        }

        [Fact]
        public void SdoPageEditsTheValueOfTheClickedRowOnlyAndOnlyWhenAccepted()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(Variants.Cn, "MN", "CN1");
            var page = PlugInHost.Host.OpenEditor("CN1").Page("SDOs");
            var list = page.Get<ListViewEditableColumns>("SdoListView");
            var connectorEditor = (IConnectorEditor)Ui.Field(page, "connectorEditor");
            foreach (var index in new[] { "16#2001", "16#2000" })
                Ui.Call(page, "AddItemsToSdoList", Pick(new AddMapping(false, connectorEditor, new List<ObjectIndexSubIndex>(), true), index), false, true, null);
            var form = Show(page);
            var editor = (TextBox)list.Columns[3].Tag;

            // Escape cancels: leaving the editor afterwards writes nothing. A comment stays in its cell.
            Ui.Call(list, "StartEditing", editor, list.Items[0], 3);
            editor.Text = "9";
            Ui.Call(list, "EditControlKeyPress", editor, new KeyPressEventArgs((char)Keys.Escape));
            Ui.Call(editor, "OnLeave", System.EventArgs.Empty);
            Ui.Call(list, "StartEditing", editor, list.Items[0], 5);
            editor.Text = "5";
            list.EndEditing(true);
            Assert.Equal(new[] { "0", "5" }, new[] { list.Items[0].SubItems[3].Text, list.Items[0].SubItems[5].Text });
            Assert.Equal("0", Sdo(0x2001).Value);

            // With both rows selected, a click on the second row's value edits that row.
            list.Items[0].Selected = list.Items[1].Selected = true;
            Click(list, list.Items[1], 3);
            editor.Text = "7";
            list.EndEditing(true);
            Assert.Equal(new[] { "0", "7" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
            Assert.Equal("7", Ui.Core("CN1", 0x2000));
            form.Dispose();
        }

        [Fact]
        public void SdoDialogSkipsUntypedEntriesAndAFailedReplacementKeepsTheEntry()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(Variants.CnWide, "MN", "CN1");
            var page = PlugInHost.Host.OpenEditor("CN1").Page("SDOs");
            var list = page.Get<ListViewEditableColumns>("SdoListView");
            var dialog = new AddMapping(false, (IConnectorEditor)Ui.Field(page, "connectorEditor"), new List<ObjectIndexSubIndex>(), true);
            Assert.Equal(new[] { "16#2000", "16#2003" }, Offered(dialog).Select(item => item.Text.Trim()));
            Ui.Call(page, "AddItemsToSdoList", Pick(dialog, "16#2000"), false, true, null);

            // Edit picks 16#2003, whose given value 50 lies above its limit of 10: no replacement, so 16#2000 stays.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                var shown = Application.OpenForms.OfType<AddMapping>().Single();
                Pick(shown, "16#2003");
                shown.DialogResult = DialogResult.OK;
            };
            list.Items[0].Selected = true;
            timer.Start();
            Button(page, "EditButton").PerformClick();
            Assert.Equal(new[] { "1|16#2000|InputFilter_U8|3" }, list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(c => c.Text))));
            Assert.Equal("3", Sdo(0x2000).Value);
        }

        // The startup SDO parameter of an object: id 0x05000000 | index << 8 | sub-index.
        private static IParameter Sdo(uint index) => Io(0x05000000 | index << 8);

        private static string ObjectValue(long id) => Io(id).SubElements["ActualValue"].Value;
    }
}
