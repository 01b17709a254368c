using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.OpenConfigurator;
using Powerlink_MainImport;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class StartAndImportTests
    {
        [Fact]
        public void StartServesHostServicesByInjectionAndReactsToObjectEvents()
        {
            Assert.Same(PlugInHost.Host.Engine, APEEnvironment.Engine);
            Assert.Same(PlugInHost.Host.MessageService, APEEnvironment.MessageServiceWithKeys);
            Assert.NotSame(APEEnvironment.CreateDeviceDescriptionBuilder(), APEEnvironment.CreateDeviceDescriptionBuilder());

            PlugInHost.NewNetwork();
            Assert.NotNull(CoreReader.Get(CoreReader.Network(), 240, 0x1006));
        }

        [Fact]
        public void InstallingCnFileBuildsDescriptionFromTheFile()
        {
            var cn = PlugInHost.Host.InstallDeviceFile(Path.Combine(PlugInHost.Devices, "cn.xdd"));

            Assert.Equal("Example IO CN", cn.DeviceInfo.Name);
            var connector = cn.Connectors.Cast<IConnector>().Single();
            Assert.Equal(55555, connector.ModuleType);
            Assert.Equal(ConnectorRole.Child, connector.ConnectorRole);
            var parameters = connector.HostParameterSet;
            Assert.NotNull(parameters.GetParameter(0x08000000));
            Assert.Equal("27000", parameters.GetParameter(0x0800000E).Value);
            Assert.Equal("0x0008000000016000", parameters.GetParameter(0x021A0001).SubElements["DefaultValue"].Value);
            Assert.Equal(ChannelType.Input, ((IParameter13)parameters.GetParameter(0x03600001)).ChannelType);
            Assert.Equal(ChannelType.Output, ((IParameter13)parameters.GetParameter(0x04620001)).ChannelType);
        }

        [Fact]
        public void ReaderPutsEachFileKindIntoItsWrapperWithTheObjectsThePlugInUses()
        {
            foreach (var (file, wrapperType) in new[] { ("mn.xdd", typeof(ISO15745ProfileContainerWrapper)), ("cn.xdd", typeof(ISO15745ProfileContainerWrapper)),
                                                        ("head.xdd", typeof(ISO15745ProfileContainerModularHeadWrapper)), ("child.xdd", typeof(ISO15745ProfileContainerModularChildWrapper)) })
            {
                var path = Path.Combine(PlugInHost.Devices, file);
                var importer = new XddFileImporter();
                using (var stream = File.OpenRead(path))
                    Assert.True(importer.ReadXDDXDCToWrapper(stream, path));
                Assert.Equal(wrapperType, importer.wrapper.GetType());

                var xml = XDocument.Load(path);
                string[] Attributes(string element, string attribute, string parent = null) =>
                    xml.Descendants().Where(e => e.Name.LocalName == element && (parent == null || e.Parent.Name.LocalName == parent))
                       .Select(e => (string)e.Attribute(attribute)).Where(a => a != null).ToArray();
                string Hex(byte[] index) => string.Concat(index.Select(b => b.ToString("X2")));

                if (importer.wrapper is ISO15745ProfileContainerModularChildWrapper child)
                {
                    var process = child.ApplicationProcessModularChild[0];
                    var objects = ((ProfileBody_CommunicationNetwork_Powerlink_Modular_Child)child.ProfileCommunication.ProfileBody).Items.OfType<t_ApplicationLayers_Extension>().Single().ObjectList.Object;
                    Assert.Equal(Attributes("moduleInterface", "childID"), new[] { child.DeviceManagerModularChild.moduleManagement.Item.childID });
                    Assert.Equal(Attributes("parameterTemplate", "uniqueID"), process.templateList.parameterTemplate.Select(t => t.uniqueID));
                    Assert.Equal(Attributes("parameter", "uniqueID"), process.parameterList.Select(p => p.uniqueID));
                    Assert.Equal(Attributes("parameterGroup", "uniqueID", "parameterGroupList"), process.parameterGroupList.Select(g => g.uniqueID));
                    Assert.Equal(Attributes("Object", "index"), objects.Select(o => Hex(o.index)));
                    Assert.Equal(Attributes("SubObject", "uniqueIDRef"), objects.SelectMany(o => o.SubObject).Select(s => s.uniqueIDRef).Where(r => r != null));
                }
                else
                {
                    Assert.Equal(Attributes("Object", "index"), importer.GetObjectList().Select(o => Hex(o.index)));
                }

                if (importer.wrapper is ISO15745ProfileContainerModularHeadWrapper head)
                    Assert.Equal(Attributes("interface", "uniqueID"), head.DeviceManagerModularHead.moduleManagement.interfaceList.Select(i => i.uniqueID));
            }
        }
    }
}
