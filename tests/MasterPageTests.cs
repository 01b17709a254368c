/*
 * Ui helpers drive editor pages through their WinForms controls and read values back from host
 * parameters, core actual values and core node assignments. MasterPageTests use them on the
 * master's General page. Each setting must reach both the host and the core, and must come back
 * when the editor is reopened. A cycle time the core refuses must be replaced on the page.
 * Browsing offline must only ask for a login, and the diagnostics group must follow login state.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.CoDeSys.Controls.Controls;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.Host;
using MelnoRio.Powerlink.OpenConfigurator;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    // What a user does on a page and what a test reads back from the plug-in's stores.
    internal static class Ui
    {
        /// <summary>
        /// NonPublic lets the reflection helpers reach private fields and methods of the plug-in's
        /// pages.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static IEditorPage Page(this DeviceEditorView editor, string name) => editor.Pages.First(p => p.PageName == name);

        // The page's control of that name; the page is created as the host shows it, which runs its Load.
        public static T Get<T>(this IEditorPage page, string name) where T : Control
        {
            // Find searches nested children too; Single throws unless exactly one control has that
            // name.
            page.Control.CreateControl();
            return (T)page.Control.Controls.Find(name, true).Single();
        }

        public static object Field(object target, string name) => target.GetType().GetField(name, Any).GetValue(target);

        /// <summary>
        /// The first method with that name and argument count is used, so overloads of equal length
        /// cannot be told apart.
        /// </summary>
        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);

        // Raises an event the way the control would, through its delegate.
        public static void Raise(object control, string eventName, EventArgs args)
        {
            // Walks up the base types, because the event's backing field is declared on the type
            // that defines the event; a null delegate means no handler, and nothing is called.
            var type = control.GetType();
            while (type.GetField(eventName, Any) == null) type = type.BaseType;
            ((Delegate)type.GetField(eventName, Any).GetValue(control))?.DynamicInvoke(control, args);
        }

        /// <summary>
        /// Reads from the device's first connector whose module type is 40000, 55555 or 55556.
        /// </summary>
        public static string Host(string device, long parameterId) => PlugInHost.Value(device, Module(device), parameterId);

        // The actual value the core holds for an object (sub < 0) or sub-object of the device's node; null without one.
        public static string Core(string device, uint index, int sub = -1)
        {
            var d = PlugInHost.Device(device);
            string value;
            var network = OpenConfiguratorInterface.NetworkId(d);
            // The sub-index is narrowed to a byte, so only 0 to 255 reach the core.
            var found = sub < 0 ? OpenConfiguratorInterface.Instance.GetObjectActualValue(network, ObjectDictionary.GetNodeId(d), index, out value)
                                : OpenConfiguratorInterface.Instance.GetSubObjectActualValue(network, ObjectDictionary.GetNodeId(d), index, (byte)sub, out value);
            // A return code of 0 means the core has the value; any other code yields null.
            return found == 0 ? value : null;
        }

        /// <summary>
        /// Base 16 parsing accepts a leading "0x", as the core's values carry it.
        /// </summary>
        public static ulong Number(string hex) => Convert.ToUInt64(hex, 16);

        // The node assignments the core holds for a node of the device's network.
        public static NodeAssignment[] Assignments(string device, byte nodeId)
        {
            var assignments = new AssignmentCollection();
            OpenConfiguratorCore.GetInstance().GetNodeAssignment(OpenConfiguratorInterface.NetworkId(PlugInHost.Device(device)), nodeId, assignments);
            return assignments.ToArray();
        }

        public static string[] NewMessages(int before) => PlugInHost.Host.MessageService.Shown.Skip(before).ToArray();

        /// <summary>
        /// First throws if the device has none of these three connector types.
        /// </summary>
        private static int Module(string device) =>
            PlugInHost.Device(device).Connectors.Cast<_3S.CoDeSys.DeviceObject.IConnector>().Select(c => c.ModuleType).First(t => t == 40000 || t == 55555 || t == 55556);
    }

    public class MasterPageTests
    {
        [Fact]
        public void GeneralPageWritesEachSettingToHostAndCoreAndShowsThemAgain()
        {
            PlugInHost.NewNetwork();
            var editor = PlugInHost.Host.OpenEditor("MN");
            var page = editor.Page("General");
            page.Get<NumericUpDown>("CycleTimeNumericUpDown").Value = 20000;
            page.Get<NumericUpDown>("AsyncMtuNumericUpDown").Value = 600;
            page.Get<NumericUpDown>("PreScalerNumericUpDown").Value = 4;
            page.Get<NumericUpDown>("SlotTimeoutNumericUpDown").Value = 50000;
            page.Get<NumericUpDown>("LossOfSocToleranceNumericUpDown").Value = 200;
            page.Get<CheckBox>("TransmitPresCheckBox").Checked = true;
            var gateway = page.Get<IPAddressControl>("DefaultGatewayIpAddress");
            // Setting Text alone is not expected to store anything; the page reacts to
            // FieldChangedEvent, which is raised next.
            gateway.Text = "192.168.100.1";
            Ui.Raise(gateway, "FieldChangedEvent", new FieldChangedEventArgs());

            // The loss-of-SoC tolerance entered as 200 is stored as 200000, 1000 times the page
            // value, and the gateway is stored in quotes.
            Assert.Equal(new[] { "20000", "600", "4", "50000", "200000", "True", "'192.168.100.1'" },
                         new long[] { 0x08000010, 0x08000011, 0x08000013, 0x0800000F, 0x08000005, 0x0800000B, 0x08000012 }.Select(id => Ui.Host("MN", id)));
            Assert.Equal(new ulong[] { 20000, 600, 4, 50000, 200000 },
                         new[] { Ui.Core("MN", 0x1006), Ui.Core("MN", 0x1F98, 8), Ui.Core("MN", 0x1F98, 9), Ui.Core("MN", 0x1F8A, 2), Ui.Core("MN", 0x1C14) }.Select(Ui.Number));
            Assert.Equal("192.168.100.1", Ui.Core("MN", 0x1E40, 5));
            // Node 240 is the MN; the checked PRes box must add the AsndTransmit assignment.
            Assert.Contains(NodeAssignment.AsndTransmit, Ui.Assignments("MN", 240));

            // Reopening shows that the values come from the stores and not from the old controls.
            PlugInHost.Host.CloseEditor(editor);
            page = PlugInHost.Host.OpenEditor("MN").Page("General");
            Assert.Equal(new decimal[] { 20000, 600, 4, 50000, 200 },
                         new[] { "CycleTime", "AsyncMtu", "PreScaler", "SlotTimeout", "LossOfSocTolerance" }.Select(n => page.Get<NumericUpDown>(n + "NumericUpDown").Value));
            Assert.True(page.Get<CheckBox>("TransmitPresCheckBox").Checked);
            Assert.Equal("192.168.100.1", page.Get<IPAddressControl>("DefaultGatewayIpAddress").Text);
        }

        [Fact]
        public void CycleTimeTheCoreRefusesIsReadBackIntoThePage()
        {
            PlugInHost.NewNetwork();
            var cycleTime = PlugInHost.Host.OpenEditor("MN").Page("General").Get<NumericUpDown>("CycleTimeNumericUpDown");

            // 300 µs lies below the MN's NMTCycleTimeMin of 400.
            cycleTime.Value = 300;
            // The page shows 10000 after the refusal, and the host parameter holds the same value,
            // so the page takes the refused value back from the stored one.
            Assert.Equal(10000, cycleTime.Value);
            Assert.Equal("10000", Ui.Host("MN", 0x08000010));
            // A cycle time inside the core's range goes through to both the host and object
            // 0x1006.
            cycleTime.Value = 2000;
            Assert.Equal("2000", Ui.Host("MN", 0x08000010));
            Assert.Equal(2000UL, Ui.Number(Ui.Core("MN", 0x1006)));
        }

        [Fact]
        public void BrowseAsksForALoginOfflineAndTheNmtStateIsShownOnline()
        {
            PlugInHost.NewNetwork();
            var page = PlugInHost.Host.OpenEditor("MN").Page("General");
            var before = PlugInHost.Host.MessageService.Shown.Count;
            // Offline, Browse only shows a message about logging in and leaves parameter
            // 0x0800000C empty.
            page.Get<Button>("BrowseButton").PerformClick();
            Assert.Contains(Ui.NewMessages(before), m => m.Contains("logged in"));
            Assert.Equal(string.Empty, Ui.Host("MN", 0x0800000C));

            var diagnostics = page.Get<ExpandableGroupBox>("DiagnosticsGroupBox");
            var nmtState = page.Get<TextBox>("NmtStateTextBox");
            Assert.False(diagnostics.Visible);
            PlugInHost.Host.Login("PLC");
            Assert.True(diagnostics.Visible);
            // Writing the watched NMT parameter while logged in updates the text box.
            PlugInHost.Connector("MN", 40000).HostParameterSet.GetParameter(0x08000006).Value = "OPERATIONAL";
            Assert.Equal("OPERATIONAL", nmtState.Text);
            PlugInHost.Host.Logout("PLC");
            Assert.False(diagnostics.Visible);
        }
    }
}
