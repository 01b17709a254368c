/*
 * Checks the plug-in's start-up and its reading of device files against the shared PlugInHost. One
 * test compares the services the host offers with those APEEnvironment returns. Two inspect the
 * host parameters and sections built when a CN file or a module variant is installed. The last
 * reads each example XDD with XddFileImporter and compares the wrapper's contents, reached through
 * the reflection helper Internal, with the same attributes read straight from the XML with
 * XDocument.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
            // Engine and message service are the host's own instances, while each call to the
            // builder factory returns a new object.
            Assert.NotSame(APEEnvironment.CreateDeviceDescriptionBuilder(), APEEnvironment.CreateDeviceDescriptionBuilder());

            PlugInHost.NewNetwork();
            // After NewNetwork adds the master, the core holds object 0x1006 for node 240, the
            // node id POWERLINK reserves for the MN.
            Assert.NotNull(Plk.Get(Plk.Network(), 240, 0x1006));
        }

        [Fact]
        public void InstallingCnFileBuildsDescriptionFromTheFile()
        {
            // Reinstalls the unmodified example file, so the checks see its own content rather
            // than that of a variant.
            var cn = PlugInHost.Host.InstallDeviceFile(Path.Combine(PlugInHost.Devices, "cn.xdd"));

            Assert.Equal("Example IO CN", cn.DeviceInfo.Name);
            var connector = cn.Connectors.Cast<IConnector>().Single();
            Assert.Equal(55555, connector.ModuleType);
            Assert.Equal(ConnectorRole.Child, connector.ConnectorRole);
            var parameters = connector.HostParameterSet;
            Assert.NotNull(parameters.GetParameter(0x08000000));
            // The default PRes timeout is 27000, in the same units in which the General page
            // stores 50 as 50000.
            Assert.Equal("27000", parameters.GetParameter(0x0800000E).Value);
            // Read as in RxMapping, the default maps 6000/01 at bit offset 0, with 0x0008 in the
            // top bits.
            Assert.Equal("0x0008000000016000", parameters.GetParameter(0x021A0001).SubElements["DefaultValue"].Value);
            Assert.Equal(ChannelType.Input, ((IParameter13)parameters.GetParameter(0x03600001)).ChannelType);
            Assert.Equal(ChannelType.Output, ((IParameter13)parameters.GetParameter(0x04620001)).ChannelType);
        }

        [Fact]
        public void InstallingModuleFilePutsTheParametersOfAVisibleSubgroupIntoItsOwnSection()
        {
            // Reading this field runs Variants' static initializers, which install all three
            // variants the first time the class is used.
            var id = Variants.PlainModule;
            var module = PlugInHost.Host.InstalledDevices.Last(d => d.DeviceIdentification.Id == id);
            // Module type 55800 selects the module's connector, whose parameters carry the section
            // the file's groups give them.
            var parameters = module.Connectors.Cast<IConnector>().Single(c => c.ModuleType == 55800).HostParameterSet;
            Assert.Equal("Configuration", parameters.GetParameter(0x09000001).Section.Name);
            Assert.Equal("Advanced", parameters.GetParameter(0x09000002).Section.Name);
        }

        [Fact]
        public void ReaderPutsEachFileKindIntoItsWrapperWithTheObjectsThePlugInUses()
        {
            // MN and CN files share the plain container wrapper, while head and child files each
            // get a modular one.
            foreach (var (file, wrapperType) in new[] { ("mn.xdd", "ISO15745ProfileContainerWrapper"), ("cn.xdd", "ISO15745ProfileContainerWrapper"),
                                                        ("head.xdd", "ISO15745ProfileContainerModularHeadWrapper"), ("child.xdd", "ISO15745ProfileContainerModularChildWrapper") })
            {
                var path = Path.Combine(PlugInHost.Devices, file);
                var importer = new XddFileImporter();
                using (var stream = File.OpenRead(path))
                    Assert.True(importer.ReadXDDXDCToWrapper(stream, path));
                var wrapper = Internal(importer, "wrapper");
                Assert.Equal(wrapperType, wrapper.GetType().Name);

                var xml = XDocument.Load(path);
                // Matches elements by local name, so XML namespaces don't matter. Elements without
                // the attribute are dropped, and a parent name keeps only elements directly under
                // that parent.
                string[] Attributes(string element, string attribute, string parent = null) =>
                    xml.Descendants().Where(e => e.Name.LocalName == element && (parent == null || e.Parent.Name.LocalName == parent))
                       .Select(e => (string)e.Attribute(attribute)).Where(a => a != null).ToArray();
                // Index bytes {0x20, 0x01} become "2001", the same text the XDD's index attribute
                // holds.
                string Hex(byte[] index) => string.Concat(index.Select(b => b.ToString("X2")));

                // Child files keep their data in the modular child members, so each list is
                // compared on its own.
                if (file == "child.xdd")
                {
                    var process = ((t_ApplicationProcess[])Internal(wrapper, "ApplicationProcessModularChild"))[0];
                    var body = (ProfileBody_CommunicationNetwork_Powerlink_Modular_Child)((ISO15745Profile)Internal(wrapper, "ProfileCommunication")).ProfileBody;
                    var objects = body.Items.OfType<t_ApplicationLayers_Extension>().Single().ObjectList.Object;
                    var module = ((t_DeviceManager_Modular_Child)Internal(wrapper, "DeviceManagerModularChild")).moduleManagement.Item;
                    Assert.Equal(Attributes("moduleInterface", "childID"), new[] { module.childID });
                    Assert.Equal(Attributes("parameterTemplate", "uniqueID"), process.templateList.parameterTemplate.Select(t => t.uniqueID));
                    Assert.Equal(Attributes("parameter", "uniqueID"), process.parameterList.Select(p => p.uniqueID));
                    // The parent filter leaves out groups nested in other groups, such as a
                    // visible subgroup, and counts only the top-level ones.
                    Assert.Equal(Attributes("parameterGroup", "uniqueID", "parameterGroupList"), process.parameterGroupList.Select(g => g.uniqueID));
                    Assert.Equal(Attributes("Object", "index"), objects.Select(o => Hex(o.index)));
                    // SubObjects without uniqueIDRef are dropped on both sides, so only
                    // typed-by-parameter entries are compared.
                    Assert.Equal(Attributes("SubObject", "uniqueIDRef"), objects.SelectMany(o => o.SubObject).Select(s => s.uniqueIDRef).Where(r => r != null));
                }
                else
                {
                    // For MN, CN and head files, the importer's own object list stands for the
                    // objects the plug-in uses.
                    Assert.Equal(Attributes("Object", "index"), importer.GetObjectList().Select(o => Hex(o.index)));
                }

                // A head file must also carry every interface uniqueID into its device manager's
                // interface list.
                if (file == "head.xdd")
                    Assert.Equal(Attributes("interface", "uniqueID"), ((t_DeviceManager_Modular_Head)Internal(wrapper, "DeviceManagerModularHead")).moduleManagement.interfaceList.Select(i => i.uniqueID));
            }
        }

        // A member the plug-in keeps internal, read as its own code reads it.
        private static object Internal(object owner, string name) =>
            owner.GetType().GetMember(name, BindingFlags.Instance | BindingFlags.NonPublic).Select(m => m is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)m).GetValue(owner)).First();
    }
}
