/*
 * Tests the General page of a CN editor and a head editor in a network built by
 * PlugInHost.NewNetwork. Each step sets a control on the page. It then checks the value stored in
 * the CN connector's host parameter set, and the configurator's view of the node through Ui.Core,
 * Ui.Assignments or OpenConfiguratorInterface. Values written straight into host parameters are
 * followed by editor.Reload, and closing and reopening the editor shows whether a new page
 * instance reads back what the old one stored. The second test covers PRes chaining, which is
 * refused on one device and accepted on another, where it also changes the master.
 */
using System.Linq;
using System.Windows.Forms;
using MelnoRio.Powerlink.ControlsAndDialogs;
using MelnoRio.Powerlink.OpenConfigurator;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class SlavePageTests
    {
        [Fact]
        public void GeneralPageWritesNodeSettingsToHostAndCoreAndShowsThemAgain()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN1");
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN2");
            var editor = PlugInHost.Host.OpenEditor("CN1");
            var page = editor.Page("General");
            var nodeId = page.Get<DeterministicNumericUpDown>("NodeIdNumericUpDown");
            // No save or apply step follows, so the assertion right after shows that the page
            // writes the node id to the host as soon as the value changes.
            nodeId.Value = 5;
            Assert.Equal("5", Ui.Host("CN1", ObjectDictionary.NodeIdParameter));
            // Only the presence of object 0x1000 for CN1 in the core is checked, not its value.
            Assert.NotNull(Ui.Core("CN1", 0x1000));
            // Node 2 is CN2's, so the page moves on to the next free id.
            nodeId.Value = 2;
            // CN1 holds 5 and CN2 holds 2. Asking for 2 therefore yields 3, and the control and
            // the stored parameter both agree on 3.
            Assert.Equal(3, nodeId.Value);
            Assert.Equal("3", Ui.Host("CN1", ObjectDictionary.NodeIdParameter));
            Assert.NotNull(Ui.Core("CN1", 0x1000));

            // Reloaded through its frame after an edit, the page shows what is stored.
            void StoreAndReload(long id, string value)
            {
                // Module type 55555 is the CN connector. The write goes past the page, so only the
                // following Reload can make the page show it.
                PlugInHost.Connector("CN1", 55555).HostParameterSet.GetParameter(id).Value = value;
                editor.Reload();
            }
            StoreAndReload(0x08000007, "2");
            // A stored node type of "2" shows as combo index 1. Setting index 2 below stores "3",
            // so the index is the stored value minus one.
            Assert.Equal(1, page.Get<ComboBox>("NodeTypeComboBox").SelectedIndex);

            page.Get<CheckBox>("ResetInOperationalCheckBox").Checked = true;
            page.Get<CheckBox>("AutostartNodeCheckBox").Checked = false;
            page.Get<CheckBox>("OptionalSlaveCheckBox").Checked = false;
            page.Get<ComboBox>("NodeTypeComboBox").SelectedIndex = 2;
            page.Get<NumericUpDown>("TimeoutNumericUpDown").Value = 50;
            // The ids line up with the expected strings. The timeout control's 50 is stored as
            // 50000, and combo index 2 is stored as "3".
            Assert.Equal(new[] { "50000", "TRUE", "FALSE", "FALSE", "3" },
                         new long[] { 0x0800000E, 0x08000009, 0x0800000A, 0x08000008, 0x08000007 }.Select(id => Ui.Host("CN1", id)));
            // Node 3 is CN1's id after the earlier move, so the core's PRes timeout for that node
            // must match the 50000 stored in the host.
            OpenConfiguratorInterface.Instance.GetPresTimeout(OpenConfiguratorInterface.NetworkId(PlugInHost.Device("CN1")), 3, out var timeout);
            Assert.Equal(50000u, timeout);
            // The flags set above show up as assignments: reset in operational gives
            // ResetNodeAtStationWake, the cleared optional box gives NodeIsMandatory, the chosen
            // node type gives NodeIsCnPassive, and the cleared autostart box leaves out StartNode.
            var assignments = Ui.Assignments("CN1", 3);
            Assert.Contains(NodeAssignment.ResetNodeAtStationWake, assignments);
            Assert.Contains(NodeAssignment.NodeIsMandatory, assignments);
            Assert.Contains(NodeAssignment.NodeIsCnPassive, assignments);
            Assert.DoesNotContain(NodeAssignment.StartNode, assignments);
            StoreAndReload(0x08000008, "TRUE");
            Assert.True(page.Get<CheckBox>("OptionalSlaveCheckBox").Checked);

            // A fresh page reads only stored values, so the node id 3 and the timeout 50 come back
            // from the host, not from the old page's controls.
            PlugInHost.Host.CloseEditor(editor);
            page = PlugInHost.Host.OpenEditor("CN1").Page("General");
            Assert.Equal(new decimal[] { 3, 50 }, new[] { "NodeId", "Timeout" }.Select(n => page.Get<NumericUpDown>(n + "NumericUpDown").Value));
            Assert.Equal(new[] { true, false }, new[] { "ResetInOperational", "AutostartNode" }.Select(n => page.Get<CheckBox>(n + "CheckBox").Checked));
            Assert.Equal(2, page.Get<ComboBox>("NodeTypeComboBox").SelectedIndex);
        }

        [Fact]
        public void ChainingNeedsTheNodesFeatureAndThenLocksTheMastersTransmitPRes()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN1");
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "HEAD");

            // The head's XDD gives DLLCNPResChaining false: the page goes back to the stored type.
            var headType = PlugInHost.Host.OpenEditor("HEAD").Page("General").Get<ComboBox>("NodeTypeComboBox");
            // Index 1 would store "2". The page puts the combo back to index 0, and the host keeps
            // "1".
            headType.SelectedIndex = 1;
            Assert.Equal(0, headType.SelectedIndex);
            Assert.Equal("1", Ui.Host("HEAD", 0x08000007));

            PlugInHost.Host.OpenEditor("CN1").Page("General").Get<ComboBox>("NodeTypeComboBox").SelectedIndex = 1;
            // CN1 has no such limit. Its index 1 is stored as "2", node 1 gets NodeChainedIsCn,
            // and the master's parameter 0x0800000B becomes TRUE.
            Assert.Equal("2", Ui.Host("CN1", 0x08000007));
            Assert.Contains(NodeAssignment.NodeChainedIsCn, Ui.Assignments("CN1", 1));
            Assert.Equal("TRUE", Ui.Host("MN", 0x0800000B));
            var transmitsPRes = PlugInHost.Host.OpenEditor("MN").Page("General").Get<CheckBox>("TransmitPresCheckBox");
            // The master page shows the box set and disabled, so it can't be cleared while a CN is
            // chained.
            Assert.True(transmitsPRes.Checked);
            Assert.False(transmitsPRes.Enabled);
        }
    }
}
