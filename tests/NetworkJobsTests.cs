using System;
using System.Linq;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.OpenConfigurator;
using MelnoRio.Powerlink.Properties;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    // Reads the core through the plug-in's own interface; null where the core lacks the node or object.
    internal static class CoreReader
    {
        internal static string Network(string master = "MN") => OpenConfiguratorInterface.NetworkId(PlugInHost.Device(master));

        internal static string Get(string network, byte node, uint index, byte? sub = null)
        {
            string value;
            int code = sub == null ? OpenConfiguratorInterface.Instance.GetObjectActualValue(network, node, index, out value)
                                   : OpenConfiguratorInterface.Instance.GetSubObjectActualValue(network, node, index, sub.Value, out value);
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

        // Position/address of each module.
        internal static string[] Places(params string[] modules) =>
            modules.Select(m => PlugInHost.Value(m, 55556, 0x08001002) + "/" + PlugInHost.Value(m, 55556, 0x08001001)).ToArray();
    }

    public class NetworkJobsTests
    {
        private static readonly _3S.CoDeSys.Host.StandInHost Host = PlugInHost.Host;

        [Fact]
        public void AddingMasterCreatesNetworkWithMnAndSecondMasterOnPlcIsRefused()
        {
            PlugInHost.NewNetwork();
            var network = CoreReader.Network();
            Assert.NotNull(CoreReader.Get(network, 240, 0x1C14));
            Assert.Null(CoreReader.Get(network, 1, 0x1006));

            var before = Host.Messages.Count();
            Assert.Null(Host.AddDevice(PlugInHost.Master, "PLC", "MN2"));
            Assert.Contains(Resources.AlreadyMaster, Host.Messages.Skip(before));
            Assert.DoesNotContain(Host.ProjectObjects, m => m.Name == "MN2");

            Host.AddDevice(PlugInHost.Plc, null, "PLC2");
            Assert.NotNull(Host.AddDevice(PlugInHost.Master, "PLC2", "MN2"));
            Assert.NotEqual(network, CoreReader.Network("MN2"));
            Assert.NotNull(CoreReader.Get(CoreReader.Network("MN2"), 240, 0x1C14));
        }

        [Fact]
        public void AddingCnOrHeadWritesNextFreeNodeIdAndCreatesNodeFromItsFile()
        {
            PlugInHost.NewNetwork();
            object added = null;
            EventHandler<EventArgs> handler = (sender, e) => added = sender;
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

            Assert.Same(PlugInHost.Device("Head"), added);
            Assert.Equal(new[] { "1", "2", "3" }, new[] { "CN1", "CN2", "Head" }.Select(n => PlugInHost.Value(n, 55555, 0x08000000)));
            Host.Remove("CN2");
            Host.AddDevice(PlugInHost.Cn, "MN", "CN3");
            Assert.Equal("2", PlugInHost.Value("CN3", 55555, 0x08000000));

            var network = CoreReader.Network();
            Assert.Equal("3", CoreReader.Get(network, 2, 0x2000));
            OpenConfiguratorInterface.Instance.GetPresTimeout(network, 2, out var presTimeout);
            Assert.Equal(PlugInHost.Value("CN3", 55555, 0x0800000E), presTimeout.ToString());
            Assert.NotNull(CoreReader.Get(network, 3, 0x1F98, 3));
            Assert.Null(CoreReader.Get(network, 3, 0x2000));
        }

        [Fact]
        public void AddingModulesNumbersThemAndPlacesThemOnTheHeadInTheCore()
        {
            CoreReader.NetworkWithModules("M1", "M2");
            var network = CoreReader.Network();

            Assert.Equal(new[] { "1/1", "2/2" }, CoreReader.Places("M1", "M2"));
            Assert.True(CoreReader.HasModule(network, 2, 1) && CoreReader.HasModule(network, 2, 2));
            Assert.False(CoreReader.HasModule(network, 2, 3));
            Assert.NotNull(CoreReader.Get(network, 2, 0x6000, 2));
            Assert.NotNull(CoreReader.Get(network, 2, 0x2002, 1));
        }

        [Fact]
        public void PastingModuleInFrontMovesTheOthersInHostAndCore()
        {
            CoreReader.NetworkWithModules("M1", "M2");
            var pasted = Host.Paste("M2", "Head", 0);

            Assert.Equal(new[] { "1/1", "2/2", "3/3" }, CoreReader.Places(pasted.MetaObject.Name, "M1", "M2"));
            var network = CoreReader.Network();
            Assert.True(new uint[] { 1, 2, 3 }.All(position => CoreReader.HasModule(network, 2, position)));
        }

        [Fact]
        public void PastingModuleIsRefusedWhenMultiplesCountOrPositionsForbidIt()
        {
            CoreReader.NetworkWithModules("M1", "M2");
            void Refused(string device, int connector, long parameter, string value, int index, string message)
            {
                var set = PlugInHost.Connector(device, connector).HostParameterSet.GetParameter(parameter);
                var old = set.Value;
                set.Value = value;
                var before = Host.Messages.Count();
                Assert.Null(Host.Paste("M1", "Head", index));
                Assert.Contains(Host.Messages.Skip(before), m => m.Contains(message));
                set.Value = old;
            }

            Refused("Head", 55557, 0x08002003, "False", -1, "No multiple devices allowed");
            Refused("M1", 55556, 0x08003006, "2", -1, "Only 2 permitted");
            Refused("M1", 55556, 0x08003005, "2", -1, "cannot be added to position 3");
            Refused("M2", 55556, 0x08003005, "2", 0, "cannot be added to position 1");
            Assert.Equal(new[] { "1/1", "2/2" }, CoreReader.Places("M1", "M2"));
            Assert.Equal(new[] { "M1", "M2" }, Host.ProjectObjects.Where(m => m.ParentObjectGuid == Host.Find("Head").ObjectGuid).Select(m => m.Name));
            Assert.False(CoreReader.HasModule(CoreReader.Network(), 2, 3));
        }

        [Fact]
        public void FilterParameterSwitchesAccessOfTheConditionalModeParameter()
        {
            CoreReader.NetworkWithModules("M1");
            var guid = PlugInHost.Device("M1").MetaObject.ObjectGuid;
            var parameters = PlugInHost.Connector("M1", 55800).HostParameterSet;
            var filter = (IParameter13)parameters.GetParameter(0x09000001);
            var mode = (IParameter13)parameters.GetParameter(0x09000002);
            Assert.Equal(new[] { "1", "3" }, new[] { filter.Value, mode.Value });
            Assert.Equal(AccessRight.Read, mode.GetAccessRight(false));

            void SetFilter(string value)
            {
                OpenConfiguratorInterface.Instance.SetParameterValue("P_Filter", value, guid);
                filter.Value = value;
                OpenConfiguratorInterface.Instance.EvaluateParametersCondition(guid, false);
            }

            SetFilter("2");
            Assert.Equal(AccessRight.ReadWrite, mode.GetAccessRight(false));
            Assert.Equal(AccessRight.ReadWrite, filter.GetAccessRight(false));
            OpenConfiguratorInterface.Instance.BuildConfiguration(CoreReader.Network(), out var cdc, new ByteCollection());
            Assert.Contains("2000\t01\t00000001\t0x02", cdc);
            SetFilter("1");
            Assert.Equal(AccessRight.Read, mode.GetAccessRight(false));
        }

        [Fact]
        public void RemovingModuleMovesTheRestAndRemovingNodeOrMasterClearsTheCore()
        {
            CoreReader.NetworkWithModules("M1", "M2", "M3");
            var network = CoreReader.Network();

            Assert.True(Host.Remove("M1"));
            Assert.Equal(new[] { "1/1", "2/2" }, CoreReader.Places("M2", "M3"));
            Assert.True(CoreReader.HasModule(network, 2, 1) && CoreReader.HasModule(network, 2, 2));
            Assert.False(CoreReader.HasModule(network, 2, 3));

            Assert.True(Host.Remove("CN"));
            Assert.Null(CoreReader.Get(network, 1, 0x1006));
            Assert.NotNull(CoreReader.Get(network, 2, 0x1006));
            Assert.True(Host.Remove("MN"));
            Assert.Null(CoreReader.Get(network, 240, 0x1006));
        }

        [Fact]
        public void RemovingModuleIsCancelledWhenNeighbourCannotMoveDown()
        {
            CoreReader.NetworkWithModules("M1", "M2");
            PlugInHost.Connector("M2", 55556).HostParameterSet.GetParameter(0x08003004).Value = "2";

            Assert.False(Host.Remove("M1"));
            Assert.Equal(new[] { "1/1", "2/2" }, CoreReader.Places("M1", "M2"));
            Assert.True(CoreReader.HasModule(CoreReader.Network(), 2, 1));
        }

        [Fact]
        public void UpdatingDeviceRecreatesNodeWithNextFreeIdAndModuleAtItsPosition()
        {
            CoreReader.NetworkWithModules("M1", "M2");
            Host.AddDevice(PlugInHost.Cn, "MN", "CN2");
            Host.Remove("CN");

            Host.UpdateDevice("CN2", PlugInHost.Head);
            Assert.Equal("1", PlugInHost.Value("CN2", 55555, 0x08000000));
            var network = CoreReader.Network();
            Assert.Null(CoreReader.Get(network, 3, 0x1006));
            Assert.Null(CoreReader.Get(network, 1, 0x2000));
            Host.AddDevice(PlugInHost.Module, "CN2", "M3");
            Assert.True(CoreReader.HasModule(network, 1, 1));

            Host.UpdateDevice("M1", PlugInHost.Module);
            Assert.Equal(new[] { "1/1", "2/2" }, CoreReader.Places("M1", "M2"));
            Assert.True(CoreReader.HasModule(network, 2, 1) && CoreReader.HasModule(network, 2, 2));
        }

        [Fact]
        public void LoadingProjectRecreatesItsNetworksAndClosingReleasesTheCore()
        {
            var path = CoreReader.NetworkWithModules("M1");
            PlugInHost.NewProject();
            Host.OpenProject(path);

            var network = CoreReader.Network();
            Assert.Equal("3", CoreReader.Get(network, 1, 0x2000));
            Assert.True(CoreReader.HasModule(network, 2, 1));
            Assert.NotNull(CoreReader.Get(network, 240, 0x1C14));

            Host.CloseProject();
            Assert.Null(CoreReader.Get(network, 240, 0x1C14));
        }
    }
}
