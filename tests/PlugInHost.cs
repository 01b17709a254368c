using System;
using System.IO;
using System.Linq;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelnoRio.Powerlink.Tests
{
    // One host for the whole run, as the IDE loads the plug-in once: it starts the plug-in and installs the
    // example's devices; each test opens a project of its own.
    public static class PlugInHost
    {
        public static readonly string Devices = FindDevices();
        public static readonly StandInHost Host = Start();

        public static string Plc => Id("Example PLC");
        public static string Master => Id("Example POWERLINK Master");
        public static string Cn => Id("Example IO CN");
        public static string Head => Id("Example Bus Head");
        public static string Module => Id("Example DI8 Module");

        // A new empty project in a folder of its own; returns the project file's path.
        public static string NewProject()
        {
            var folder = Path.Combine(Path.GetTempPath(), "plk-tests", Guid.NewGuid().ToString("N"));
            var path = Path.Combine(folder, "Project.project");
            Host.OpenProject(path);
            return path;
        }

        // A project with a PLC and a POWERLINK master below it.
        public static string NewNetwork()
        {
            var path = NewProject();
            Host.AddDevice(Plc, null, "PLC");
            Host.AddDevice(Master, "PLC", "MN");
            return path;
        }

        public static IDeviceObject Device(string name) => (IDeviceObject)Host.Find(name).Object;

        public static IConnector Connector(string name, int moduleType) =>
            Device(name).Connectors.Cast<IConnector>().First(c => c.ModuleType == moduleType);

        public static string Value(string name, int moduleType, long parameterId) =>
            Connector(name, moduleType).HostParameterSet.GetParameter(parameterId)?.Value;

        private static string Id(string deviceName) =>
            Host.InstalledDevices.Last(d => d.DeviceInfo.Name == deviceName).DeviceIdentification.Id;

        private static StandInHost Start()
        {
            var host = new StandInHost();
            host.Start(typeof(PowerlinkCodesysSystemInterface).Assembly);
            host.InstallDeviceDescription(Path.Combine(Devices, "plc.devdesc.xml"));
            host.InstallDeviceDescription(Path.Combine(Devices, "master.devdesc.xml"));
            foreach (var file in new[] { "cn.xdd", "head.xdd", "child.xdd" })
                host.InstallDeviceFile(Path.Combine(Devices, file));
            return host;
        }

        private static string FindDevices()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "MelnoRio.Powerlink.slnx")))
                folder = Path.GetDirectoryName(folder);
            return Path.Combine(folder, "example", "devices");
        }
    }
}
