/*
 * Checks the OnlineMonitor and EditorViewModel calls. The monitor counts logged-in devices, raises
 * online and offline events and reports the watched NMT state. EditorViewModel lists masters and
 * vendor devices, renames a master and lists network adapters.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using _3S.CoDeSys.DeviceEditor;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class OnlineAndPublicCallsTests
    {
        [Fact]
        public void OnlineMonitorCountsLoginsAndReportsTheWatchedNmtState()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Plc, null, "PLC2");
            // A monitor created while no device is logged in starts offline.
            var monitor = new OnlineMonitor();
            int online = 0, offline = 0;
            string state = null;
            monitor.SystemOnline += (s, e) => online++;
            monitor.SystemOffline += (s, e) => offline++;
            monitor.ParameterChanged += (s, e) => state = e.ModuleStatus;
            // Binds the monitor to the MN's connector so that changes to its NMT-state parameter
            // are reported.
            monitor.SetupOnlineParameter(PlugInHost.Connector("MN", 40000), PlugInHost.Host.Find("MN").ObjectGuid);
            Assert.False(monitor.Online);
            // Offline, the online value is empty rather than null.
            Assert.Equal(string.Empty, monitor.GetOnlineVariableValue());

            PlugInHost.Host.Login("PLC");
            PlugInHost.Connector("MN", 40000).HostParameterSet.GetParameter(OnlineMonitor.NmtStateParameterId).Value = "PRE_OPERATIONAL_2";
            Assert.Equal("PRE_OPERATIONAL_2", state);
            Assert.Equal("PRE_OPERATIONAL_2", monitor.GetOnlineVariableValue());

            // Online until the last of two devices logs out; a monitor created while both are online starts online.
            PlugInHost.Host.Login("PLC2");
            Assert.True(new OnlineMonitor().Online);
            PlugInHost.Host.Logout("PLC");
            // Logging out PLC while PLC2 stays in raises no offline event, so the monitor stays
            // online.
            Assert.Equal((1, 0, true), (online, offline, monitor.Online));
            PlugInHost.Host.Logout("PLC2");
            Assert.Equal((1, 1, false), (online, offline, monitor.Online));

            // After deregistration, later logins and logouts no longer change the counts.
            monitor.DeregisterOnlineMonitoring();
            PlugInHost.Host.Login("PLC");
            PlugInHost.Host.Logout("PLC");
            Assert.Equal((1, 1), (online, offline));
        }

        [Fact]
        public void EditorViewModelListsDevicesMastersAndAdaptersAndRenamesTheDevice()
        {
            PlugInHost.NewNetwork();
            Assert.Equal(new[] { "MN" }, EditorViewModel.GetListOfPowerlinkMasters());
            // A second project: the calls work on the project open now.
            PlugInHost.NewProject();
            PlugInHost.Host.AddDevice(PlugInHost.Plc, null, "PLC");
            PlugInHost.Host.AddDevice(PlugInHost.Master, "PLC", "Master2");
            Assert.Equal(new[] { "Master2" }, EditorViewModel.GetListOfPowerlinkMasters());

            // The connector editor is a private field of the page, reached by reflection.
            var editor = (IConnectorEditor)Ui.Field(PlugInHost.Host.OpenEditor("Master2").Page("General"), "connectorEditor");
            Assert.Equal("Master2", EditorViewModel.GetConnectorName(editor));
            // A name already used in the project and a name with a space are both refused, and the
            // name stays as it was.
            Assert.False(EditorViewModel.ChangeConnectorName(editor, "PLC"));
            Assert.False(EditorViewModel.ChangeConnectorName(editor, "no spaces"));
            Assert.True(EditorViewModel.ChangeConnectorName(editor, "Master3"));
            Assert.Equal("Master3", EditorViewModel.GetConnectorName(editor));
            Assert.Equal(new[] { "Master3" }, EditorViewModel.GetListOfPowerlinkMasters());

            // The devices of the plug-in's own vendor.
            Assert.Equal(new[] { $"Device: Example IO CN Plus ID - {Variants.Cn} From - MelnoRio" }, EditorViewModel.GetMelnoRioDevices());

            // Adapters come from the runtime, so only while logged in, one a reply; they are this machine's.
            var before = PlugInHost.Host.MessageService.Shown.Count;
            // Offline the call returns null and shows exactly one message.
            Assert.Null(EditorViewModel.GetNetworkAdapters(editor));
            Assert.Single(Ui.NewMessages(before));
            PlugInHost.Host.Login("PLC");
            var adapters = EditorViewModel.GetNetworkAdapters(editor).ToList();
            var machine = NetworkInterface.GetAllNetworkInterfaces();
            // Adapters must match this machine's interfaces by name and in the same order.
            Assert.Equal(machine.Select(a => a.Name), adapters.Select(a => a.Name));
            // Only 6-byte addresses are compared; BitConverter formats them as hyphen-separated
            // hex pairs.
            Assert.All(machine.Zip(adapters, (m, a) => (Mac: m.GetPhysicalAddress().GetAddressBytes(), Read: a.MacAddress)).Where(p => p.Mac.Length == 6),
                       p => Assert.Equal(BitConverter.ToString(p.Mac), p.Read));
            Assert.True(PlugInHost.Host.IsConnected("PLC"));
            PlugInHost.Host.Logout("PLC");
        }
    }
}
