/*
 * Plk helpers build test networks, read plug-in message texts and query the core through the
 * plug-in's interface. NetworkJobsTests drive the host through the jobs a project sees: adding
 * masters, nodes and modules, pasting, removing, updating a device's file, and loading and closing
 * projects. After each job they check that host parameters and the core agree. The usual layout
 * has the CN at node 1, the head at node 2 and modules numbered from position 1.
 */
using System;
using System.Linq;
using System.Resources;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using MelnoRio.Powerlink.OpenConfigurator;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    // Builds the networks the tests use and reads the core through the plug-in's own interface.
    internal static class Plk
    {
        /// <summary>
        /// Messages are compared with the plug-in's own resource strings, so the tests follow the
        /// resources' wording.
        /// </summary>
        private static readonly ResourceManager Texts = new ResourceManager("MelnoRio.Powerlink.Properties.Resources", typeof(APEEnvironment).Assembly);

        internal static string Text(string name) => Texts.GetString(name);

        internal static string Network(string master = "MN") => OpenConfiguratorInterface.NetworkId(PlugInHost.Device(master));

        // Null where the core lacks the node or object.
        internal static string Get(string network, byte node, uint index, byte? sub = null)
        {
            string value;
            int code = sub == null ? OpenConfiguratorInterface.Instance.GetObjectActualValue(network, node, index, out value)
                                   : OpenConfiguratorInterface.Instance.GetSubObjectActualValue(network, node, index, sub.Value, out value);
            // A found value that is null becomes an empty string, so null only ever means the core
            // lacks it.
            return code == 0 ? value ?? string.Empty : null;
        }

        // The example module's parameter P_Filter, named by the core after the module's position on the head.
        internal static bool HasModule(string network, byte head, uint position) =>
            (int)OpenConfiguratorInterface.Instance.GetModuleParameterCurrentName(network, head, "IF_IOBus", "0x00000101", position, "P_Filter", out _) == 0;

        // A network with a CN (node 1), a head (node 2) and the named modules on the head.
        internal static string NetworkWithModules(params string[] modules)
        {
            var path = PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN");
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "Head");
            foreach (var module in modules)
                PlugInHost.Host.AddDevice(PlugInHost.Module, "Head", module);
            return path;
        }

        internal static void ClearMessages()
        {
            // Both lists are cleared, so later Contains checks only see messages from the step
            // under test.
            PlugInHost.Host.MessageService.Shown.Clear();
            PlugInHost.Host.MessageStorage.Messages.Clear();
        }

        // Position/address of each module.
        internal static string[] Places(params string[] modules) =>
            modules.Select(m => PlugInHost.Value(m, 55556, 0x08001002) + "/" + PlugInHost.Value(m, 55556, 0x08001001)).ToArray();
    }

    public class NetworkJobsTests
    {
        private static readonly StandInHost Host = PlugInHost.Host;

        [Fact]
        public void AddingMasterCreatesNetworkWithMnAndSecondMasterOnPlcIsRefused()
        {
            PlugInHost.NewNetwork();
            var network = Plk.Network();
            // Node 240 is the MN; object 0x1C14 existing shows that the network was created with
            // it.
            Assert.NotNull(Plk.Get(network, 240, 0x1C14));

            Plk.ClearMessages();
            // A second master on the same PLC yields null, a message and no project object.
            Assert.Null(Host.AddDevice(PlugInHost.Master, "PLC", "MN2"));
            Assert.Contains(Plk.Text("AlreadyMaster"), Host.Messages);
            Assert.DoesNotContain(Host.ProjectObjects, m => m.Name == "MN2");

            Host.AddDevice(PlugInHost.Plc, null, "PLC2");
            Assert.NotNull(Host.AddDevice(PlugInHost.Master, "PLC2", "MN2"));
            // A master on another PLC gets its own network in the core.
            Assert.NotEqual(network, Plk.Network("MN2"));
            Assert.NotNull(Plk.Get(Plk.Network("MN2"), 240, 0x1C14));
        }

        [Fact]
        public void AddingCnOrHeadWritesNextFreeNodeIdAndCreatesNodeFromItsFile()
        {
            PlugInHost.NewNetwork();
            object added = null;
            EventHandler<EventArgs> handler = (sender, e) => added = sender;
            // The handler is static, so it is removed in finally to keep a failing add from
            // leaving it attached for other tests.
            PowerlinkCodesysSystemInterface.NewSlaveObjectAdded += handler;
            try
            {
                Host.AddDevice(PlugInHost.Cn, "MN", "CN1");
                Host.AddDevice(PlugInHost.Cn, "MN", "CN2");
                Host.AddDevice(PlugInHost.Head, "MN", "Head");
            }
            finally
            {
                PowerlinkCodesysSystemInterface.NewSlaveObjectAdded -= handler;
            }

            // The event's sender is the last added slave, here the head.
            Assert.Same(PlugInHost.Device("Head"), added);
            Assert.Equal(new[] { "1", "2", "3" }, new[] { "CN1", "CN2", "Head" }.Select(n => PlugInHost.Value(n, 55555, 0x08000000)));
            Host.Remove("CN2");
            Host.AddDevice(PlugInHost.Cn, "MN", "CN3");
            // After CN2 is removed, CN3 takes node 2, the lowest free ID, and not 4.
            Assert.Equal("2", PlugInHost.Value("CN3", 55555, 0x08000000));

            var network = Plk.Network();
            // Node 2 is now CN3, built from the CN file, which has object 0x2000; node 3 is the
            // head, whose file lacks it but has 0x1F98 sub-index 3.
            Assert.Equal("3", Plk.Get(network, 2, 0x2000));
            OpenConfiguratorInterface.Instance.GetPresTimeout(network, 2, out var presTimeout);
            Assert.Equal(PlugInHost.Value("CN3", 55555, 0x0800000E), presTimeout.ToString());
            Assert.NotNull(Plk.Get(network, 3, 0x1F98, 3));
            Assert.Null(Plk.Get(network, 3, 0x2000));
        }

        [Fact]
        public void AddingModulesNumbersThemAndPlacesThemOnTheHeadInTheCore()
        {
            Plk.NetworkWithModules("M1", "M2");
            var network = Plk.Network();

            Assert.Equal(new[] { "1/1", "2/2" }, Plk.Places("M1", "M2"));
            // With modules at addresses 1 and 2 the next free address is 3.
            Assert.Equal(3, ObjectDictionary.GetFirstAvailableModularChildAddress(PlugInHost.Connector("Head", 55557)));
            Assert.True(Plk.HasModule(network, 2, 1) && Plk.HasModule(network, 2, 2));
            Assert.False(Plk.HasModule(network, 2, 3));
            Assert.NotNull(Plk.Get(network, 2, 0x6000, 2));
            Assert.NotNull(Plk.Get(network, 2, 0x2002, 1));
        }

        [Fact]
        public void PastingModuleInFrontMovesTheOthersInHostAndCore()
        {
            Plk.NetworkWithModules("M1", "M2");
            // The copy is pasted at index 0, so it takes 1/1 and the two existing modules move to
            // 2/2 and 3/3.
            var pasted = Host.Paste("M2", "Head", 0);

            Assert.Equal(new[] { "1/1", "2/2", "3/3" }, Plk.Places(pasted.MetaObject.Name, "M1", "M2"));
            var network = Plk.Network();
            Assert.True(new uint[] { 1, 2, 3 }.All(position => Plk.HasModule(network, 2, position)));
        }

        [Fact]
        public void PastingModuleIsRefusedWhenMultiplesCountOrPositionsForbidIt()
        {
            Plk.NetworkWithModules("M1", "M2");
            // Each case changes one host parameter, expects the paste to fail with the given
            // message, then restores the value so the next case starts from the original settings.
            void Refused(string device, int connector, long parameter, string value, int index, string message)
            {
                var set = PlugInHost.Connector(device, connector).HostParameterSet.GetParameter(parameter);
                var old = set.Value;
                set.Value = value;
                Plk.ClearMessages();
                Assert.Null(Host.Paste("M1", "Head", index));
                Assert.Contains(Host.Messages, m => m.Contains(message));
                set.Value = old;
            }

            Refused("Head", 55557, 0x08002003, "False", -1, "No multiple devices allowed");
            Refused("M1", 55556, 0x08003006, "2", -1, "Only 2 permitted");
            Refused("M1", 55556, 0x08003005, "2", -1, "cannot be added to position 3");
            Refused("M2", 55556, 0x08003005, "2", 0, "cannot be added to position 1");
            // After all refusals the positions, the children under the head and the core are
            // unchanged.
            Assert.Equal(new[] { "1/1", "2/2" }, Plk.Places("M1", "M2"));
            Assert.Equal(new[] { "M1", "M2" }, Host.ProjectObjects.Where(m => m.ParentObjectGuid == Host.Find("Head").ObjectGuid).Select(m => m.Name));
            Assert.False(Plk.HasModule(Plk.Network(), 2, 3));

            // A module with no count limit is pasted.
            PlugInHost.Connector("M1", 55556).HostParameterSet.RemoveParameter(0x08003006);
            Assert.NotNull(Host.Paste("M1", "Head", -1));
        }

        [Fact]
        public void RemovingModuleMovesTheRestAndRemovingNodeOrMasterClearsTheCore()
        {
            Plk.NetworkWithModules("M1", "M2", "M3");
            var network = Plk.Network();

            Assert.True(Host.Remove("M1"));
            // Removing the first module moves M2 and M3 down to 1/1 and 2/2, and position 3
            // disappears from the core.
            Assert.Equal(new[] { "1/1", "2/2" }, Plk.Places("M2", "M3"));
            Assert.True(Plk.HasModule(network, 2, 1) && Plk.HasModule(network, 2, 2));
            Assert.False(Plk.HasModule(network, 2, 3));

            Assert.True(Host.Remove("CN"));
            // Removing the CN drops node 1 from the core but leaves the head's node 2.
            Assert.Null(Plk.Get(network, 1, 0x1006));
            Assert.NotNull(Plk.Get(network, 2, 0x1006));
            Assert.True(Host.Remove("MN"));
            // Removing the master removes the whole network, so the core reports
            // NetworkDoesNotExist.
            Assert.Equal(ErrorCode.NetworkDoesNotExist, (ErrorCode)OpenConfiguratorInterface.Instance.GetObjectActualValue(network, 240, 0x1006, out _));
        }

        [Fact]
        public void RemovingModuleIsCancelledWhenNeighbourCannotMoveDown()
        {
            Plk.NetworkWithModules("M1", "M2");
            // This neighbour parameter is set so that M2 cannot move down to position 1.
            PlugInHost.Connector("M2", 55556).HostParameterSet.GetParameter(0x08003004).Value = "2";

            // The removal is refused as a whole: M1 stays and nothing moves in the host or the
            // core.
            Assert.False(Host.Remove("M1"));
            Assert.Equal(new[] { "1/1", "2/2" }, Plk.Places("M1", "M2"));
            Assert.True(Plk.HasModule(Plk.Network(), 2, 1));
        }

        [Fact]
        public void UpdatingDeviceRecreatesNodeWithNextFreeIdAndModuleAtItsPosition()
        {
            Plk.NetworkWithModules("M1", "M2");
            Host.AddDevice(PlugInHost.Cn, "MN", "CN2");
            Host.Remove("CN");

            // Node 1 is free after CN is removed, so updating CN2 to the head file recreates it at
            // node 1 and node 3 disappears.
            Host.UpdateDevice("CN2", PlugInHost.Head);
            Assert.Equal("1", PlugInHost.Value("CN2", 55555, 0x08000000));
            var network = Plk.Network();
            Assert.Null(Plk.Get(network, 3, 0x1006));
            // Node 1 now comes from the head file, which has no object 0x2000.
            Assert.Null(Plk.Get(network, 1, 0x2000));
            Host.AddDevice(PlugInHost.Module, "CN2", "M3");
            Assert.True(Plk.HasModule(network, 1, 1));

            // Updating a module to its own file keeps the positions of all modules and their
            // presence in the core.
            Host.UpdateDevice("M1", PlugInHost.Module);
            Assert.Equal(new[] { "1/1", "2/2" }, Plk.Places("M1", "M2"));
            Assert.True(Plk.HasModule(network, 2, 1) && Plk.HasModule(network, 2, 2));
        }

        [Fact]
        public void LoadingProjectRecreatesItsNetworksAndClosingReleasesTheCore()
        {
            var path = Plk.NetworkWithModules("M1");
            PlugInHost.NewProject();
            Host.OpenProject(path);

            var network = Plk.Network();
            // Reopening must rebuild the core from the saved project, with the CN's object, the
            // module and the MN's object back in place.
            Assert.Equal("3", Plk.Get(network, 1, 0x2000));
            Assert.True(Plk.HasModule(network, 2, 1));
            Assert.NotNull(Plk.Get(network, 240, 0x1C14));

            // Also once a master was removed in another project.
            PlugInHost.NewNetwork();
            Host.Remove("MN");
            Host.OpenProject(path);
            Assert.True(Plk.HasModule(network, 2, 1));

            Host.CloseProject();
            // Closing the project must release its network from the core.
            Assert.Equal(ErrorCode.NetworkDoesNotExist, (ErrorCode)OpenConfiguratorInterface.Instance.GetObjectActualValue(network, 240, 0x1C14, out _));
        }
    }
}
