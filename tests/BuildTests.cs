/*
 * Checks what a build leaves behind. The build must write the core's configuration text to a file
 * beside the project. It must write the CDC byte count and the encrypted CDC bytes into the
 * master's host parameters. It must also copy process-image sizes and channel bit offsets from the
 * XML build file into host parameters. Two further tests check that a module with plain objects
 * builds without messages, and that a value the core cannot build is reported with a CDC size of
 * 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.OpenConfigurator;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class BuildTests
    {
        [Fact]
        public void BuildWritesEncryptedCdcBuildFilesAndProcessImageOffsets()
        {
            // The path returned is the project file; both build files are expected in its folder.
            var folder = Path.GetDirectoryName(Plk.NetworkWithModules("M1", "M2"));
            PlugInHost.Host.Build();

            var cdc = new ByteCollection();
            // Building again through the interface gives the reference text and bytes that the
            // files and parameters written by Host.Build are compared with.
            Assert.True(OpenConfiguratorInterface.Instance.BuildConfiguration(Plk.Network(), out var text, cdc).IsSuccessful());
            Assert.Equal(text, File.ReadAllText(Path.Combine(folder, "Project_PLC_Build.txt")));
            Assert.Equal(cdc.Count.ToString(), PlugInHost.Value("MN", 40000, 0x08000002));
            // The expected form is "[ " plus the comma-joined encrypted bytes plus "]", encrypted
            // with the PLC's key.
            Assert.Equal("[ " + string.Join(", ", Utilities.Encrypt(cdc, PlugInHost.Plc)) + "]", PlugInHost.Value("MN", 40000, 0x08000001));
            // Round trip with a different key: decrypting with the same key gives back the
            // original bytes.
            Assert.Equal(cdc, Utilities.Decrypt(Utilities.Encrypt(cdc, "1234 ABCD"), "1234 ABCD"));

            var image = XDocument.Load(Path.Combine(folder, "Project_PLC_XmlBuild.xml"));
            // Single throws unless exactly one ProcessImage element of that type exists.
            string Size(string type) => image.Descendants("ProcessImage").Single(e => (string)e.Attribute("type") == type).Attribute("size").Value;
            Assert.Equal(Size("output"), PlugInHost.Value("MN", 40000, 0x08000004));
            Assert.Equal(Size("input"), PlugInHost.Value("MN", 40000, 0x08000003));

            string Offset(string channel, int bit)
            {
                var entry = image.Descendants("Channel").Single(e => (string)e.Attribute("Name") == channel);
                // Both attributes are hex, so the result is a bit offset: PIOffset 0x2 and
                // BitOffset 0x1 with bit 0 give 2 * 8 + 1 + 0 = 17.
                return (Convert.ToInt32((string)entry.Attribute("PIOffset"), 16) * 8 + Convert.ToInt32((string)entry.Attribute("BitOffset"), 16) + bit).ToString();
            }
            string DriverSpecific(string device, int connector, long id) => ((IParameter13)PlugInHost.Connector(device, connector).HostParameterSet.GetParameter(id)).DriverSpecific;
            Assert.Equal(Offset("CN1.0x6000.0x01", 0), DriverSpecific("CN", 55555, 0x03600001));
            Assert.Equal(Offset("CN1.0x6200.0x01", 0), DriverSpecific("CN", 55555, 0x04620001));
            // The module's channel is expected one bit past the start of the channel entry it
            // shares.
            Assert.Equal(Offset("CN2.0x6000.0x02", 1), DriverSpecific("M2", 55556, 0x03000002));
        }

        [Fact]
        public void ModuleWithPlainObjectAndUntypedSubObjectsIsCreatedMappedAndBuilt()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "Head");
            // Messages are cleared after the head is added, so the empty check below sees only
            // what adding P1 and building produced.
            Plk.ClearMessages();
            PlugInHost.Host.AddDevice(Variants.PlainModule, "Head", "P1");
            PlugInHost.Host.Build();

            Assert.Empty(PlugInHost.Host.Messages);
            OpenConfiguratorInterface.Instance.BuildConfiguration(Plk.Network(), out var cdc, new ByteCollection());
            // The CDC text is tab-separated, and the test expects an entry for object 0x2000 and a
            // mapping entry in 0x1A00 sub-index 1.
            Assert.Contains("2000\t00\t00000001\t0x05", cdc);
            Assert.Contains("1A00\t01\t00000008\t0x0008000000016000", cdc);
        }

        [Fact]
        public void ValueTheCoreCannotBuildIsReportedInTheMessageStorage()
        {
            Plk.NetworkWithModules("M1");
            OpenConfiguratorInterface.Instance.SetParameterValue("P_Filter", "fast", PlugInHost.Device("M1").MetaObject.ObjectGuid);
            Plk.ClearMessages();
            PlugInHost.Host.Build();

            // The error must carry the resource's ErrorBuilding text and quote the offending
            // value.
            Assert.Contains(PlugInHost.Host.Messages, m => m.StartsWith("Compile: Error: " + Plk.Text("ErrorBuilding")) && m.Contains("'fast'"));
            // A failed build leaves the CDC byte count at 0.
            Assert.Equal("0", PlugInHost.Value("MN", 40000, 0x08000002));
        }
    }
}
