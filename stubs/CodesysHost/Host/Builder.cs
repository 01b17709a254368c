// Stand-in for the CODESYS host: the device description builder, which records what it is given, and the
// reader of the host's own device description files.
using System.Collections.Generic;
using System.Xml.Linq;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using _3S.CoDeSys.Utilities;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Records what the builder calls pass in, so the host can read a device description back from
    /// the recorded objects. String references keep only their text. Value types keep a default and
    /// per-member values. Enumeration and structure types go by name into the builder's TypeTable,
    /// which every connector of the created device shares. Identifications, device infos and file
    /// references must come from this builder, because the device and file calls cast them to its
    /// own classes. DeviceDescriptionFile.Read loads the XML with LINQ to XML and makes these calls
    /// in turn: types, device info with its files, the device, then each connector with its
    /// parameters. Parameters naming the same section share one section object, and parameters
    /// without one go straight onto the connector. It returns the builder, whose Device holds the
    /// device created last.
    /// </summary>
    internal class StringRef : IBuilderStringRef
    {
        internal StringRef(string identifier, string text)
        {
            Identifier = identifier;
            Text = text;
        }

        internal string Identifier { get; }
        internal string Text { get; }
    }

    internal class ValueType : IBuilderValueType
    {
        internal ValueType(string type) { Type = type; }

        internal string Type { get; }
        internal string Default { get; private set; }
        internal Dictionary<string, string> Elements { get; } = new Dictionary<string, string>();

        public void SetDefaultValue(string value) => Default = value;
        public void AddElementValue(string member, string value) => Elements[member] = value;
    }

    internal class EnumValue : IEnumerationValue
    {
        internal string Identifier { get; set; }
        internal string Value { get; set; }
        public string VisibleName { get; set; }
    }

    internal class EnumType : IBuilderEnumType
    {
        internal List<EnumValue> Values { get; } = new List<EnumValue>();

        public void AddEnum(string identifier, IBuilderValueType value, IBuilderStringRef visibleName) =>
            Values.Add(new EnumValue { Identifier = identifier, Value = ((ValueType)value).Default, VisibleName = (visibleName as StringRef)?.Text ?? identifier });
    }

    internal class StructComponent
    {
        internal string Identifier { get; set; }
        internal string Type { get; set; }
        internal ValueType Default { get; set; }
        internal string VisibleName { get; set; }
    }

    internal class StructType : IBuilderStructType
    {
        internal List<StructComponent> Components { get; } = new List<StructComponent>();

        public void AddComponent(string identifier, string type, IBuilderValueType defaultValue, IBuilderStringRef visibleName) =>
            Components.Add(new StructComponent { Identifier = identifier, Type = type, Default = defaultValue as ValueType, VisibleName = (visibleName as StringRef)?.Text ?? identifier });
    }

    internal class Identification : IBuilderDeviceIdentification, IDeviceIdentificationInfo
    {
        public int Type { get; set; }
        public string Id { get; set; }
        internal string Version { get; set; }
    }

    internal class BuilderDeviceInfo : IBuilderDeviceInfo
    {
        internal DeviceInfoData Info { get; } = new DeviceInfoData();
        internal List<int> Categories { get; } = new List<int>();

        public void AddCategory(int category) => Categories.Add(category);
        public void AddFileRef(string identifier, IBuilderFileRef fileRef) => Info.Files[identifier] = (FileRef)fileRef;
    }

    internal class Adapter : IBuilderVarAdapter, IBuilderSlotAdapter
    {
    }

    internal class BuilderDevice : IBuilderDevice3
    {
        private readonly TypeTable types;

        internal BuilderDevice(TypeTable types, Identification identification, BuilderDeviceInfo info)
        {
            this.types = types;
            Description = new DeviceDescription { DeviceIdentification = identification, DeviceInfo = info.Info, Connectors = new List<IConnector>() };
        }

        internal DeviceDescription Description { get; }

        public IBuilderVarAdapter CreateVarAdapter() => new Adapter();
        public IBuilderSlotAdapter CreateSlotAdapter(int count, bool allowEmpty) => new Adapter();
        public void SetShowParamsInDevDescOrder(bool show) => Description.ShowParamsInDevDescOrder = show;

        public IBuilderConnector2 AddConnector2(int moduleType, string interfaceName, IBuilderAdapter adapter)
        {
            var connector = new Connector(moduleType, interfaceName, types);
            Description.Connectors.Add(connector);
            return connector;
        }
    }

    internal class Builder : IBuilder6
    {
        internal TypeTable Types { get; } = new TypeTable();
        internal BuilderDevice Device { get; private set; }

        public IBuilderStringRef AddStringRef(string language, string identifier, string text) => new StringRef(identifier, text);
        public IBuilderValueType CreateValueType(string type) => new ValueType(type);
        public IBuilderEnumType AddEnumType(string name, string baseType) => Types.Enums[name] = new EnumType();
        public IBuilderStructType AddStructType(string name) => Types.Structs[name] = new StructType();
        public IBuilderFileRef AddFileRef(string language, string location, string identifier, string fileName) => new FileRef(fileName);

        public IBuilderDeviceIdentification CreateDeviceIdentification(int type, string id, string version) =>
            new Identification { Type = type, Id = id, Version = version };

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string orderNumber, IBuilderStringRef image, IBuilderStringRef icon)
        {
            var info = new BuilderDeviceInfo();
            info.Info.Name = (name as StringRef)?.Text;
            info.Info.Description = (description as StringRef)?.Text;
            info.Info.Vendor = (vendor as StringRef)?.Text;
            info.Info.OrderNumber = orderNumber;
            return info;
        }

        public IBuilderDevice2 CreateDevice2(bool hideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info) =>
            Device = new BuilderDevice(Types, (Identification)identification, (BuilderDeviceInfo)info);
    }

    /*
     * The host's own device description file: what a builder records, written as XML. Ids and numbers are
     * decimal or 0x hex; every attribute not shown as required may be left out.
     *   <DeviceDescription>
     *     <EnumType name="t_Mode"> <Enum identifier="fast" value="1" visibleName="Fast"/> ... </EnumType>
     *     <StructType name="t_Pair"> <Component identifier="a" type="std:UINT" default="0" visibleName="a"/> ... </StructType>
     *     <Device type="4096" id="0000 0001" version="1.0" name="PLC" vendor="..." description="..." orderNumber="...">
     *       <File key="Common.File.XML.NativeDictDescription" name="file.xdd"/>   (path relative to this file)
     *       <Connector moduleType="256" interface="Common.PCI" role="Parent|Child" id="0" explicit="false" hostPath="-1" interfaceName="PCI">
     *         <Parameter id="0x08000000" type="std:USINT" name="Node_ID" default="240" section="Service parameters"
     *                    offlineAccess="ReadWrite" onlineAccess="Read" channel="None" download="true" description="...">
     *           <Element member="a" value="1"/>   (initial value of a structure member)
     *         </Parameter>
     *       </Connector>
     *     </Device>
     *   </DeviceDescription>
     */
    internal static class DeviceDescriptionFile
    {
        internal static Builder Read(string path)
        {
            var root = XDocument.Load(path).Root;
            var builder = new Builder();
            string A(XElement e, string name, string fallback = null) => (string)e.Attribute(name) ?? fallback;
            ValueType Value(string type, string value)
            {
                var valueType = (ValueType)builder.CreateValueType(type);
                valueType.SetDefaultValue(value);
                return valueType;
            }

            foreach (var e in root.Elements("EnumType"))
            {
                var enumType = builder.AddEnumType(A(e, "name"), null);
                foreach (var v in e.Elements("Enum"))
                    enumType.AddEnum(A(v, "identifier"), Value(null, A(v, "value")), builder.AddStringRef(null, A(v, "identifier"), A(v, "visibleName")));
            }
            foreach (var e in root.Elements("StructType"))
            {
                var structType = builder.AddStructType(A(e, "name"));
                foreach (var c in e.Elements("Component"))
                    structType.AddComponent(A(c, "identifier"), A(c, "type"), A(c, "default") == null ? null : Value(A(c, "type"), A(c, "default")),
                                            builder.AddStringRef(null, A(c, "identifier"), A(c, "visibleName")));
            }

            var d = root.Element("Device");
            var info = builder.CreateDeviceInfo(builder.AddStringRef(null, "DeviceName", A(d, "name")), builder.AddStringRef(null, "DeviceDescription", A(d, "description")),
                                                builder.AddStringRef(null, "DeviceVendor", A(d, "vendor")), A(d, "orderNumber"), null, null);
            foreach (var f in d.Elements("File"))
                info.AddFileRef(A(f, "key"), builder.AddFileRef(null, "local", A(f, "key"), A(f, "name")));
            var device = builder.CreateDevice2(false, builder.CreateDeviceIdentification((int)A(d, "type", "0").ConvertToUInt(), A(d, "id"), A(d, "version")), info);

            foreach (var c in d.Elements("Connector"))
            {
                var connector = device.AddConnector2((int)A(c, "moduleType").ConvertToUInt(), A(c, "interface"), device.CreateVarAdapter());
                connector.SetConnectorId((int)A(c, "id", "0").ConvertToUInt());
                connector.SetExplicit(A(c, "explicit") == "true");
                connector.SetConnectorRole(A(c, "role") == "Parent" ? ConnectorRole.Parent : ConnectorRole.Child);
                connector.SetHostPath(int.Parse(A(c, "hostPath", "-1")));
                connector.SetInterfaceName(builder.AddStringRef(null, A(c, "interfaceName"), A(c, "interfaceName")));
                var sections = new Dictionary<string, IBuilderParameterSection>();
                foreach (var p in c.Elements("Parameter"))
                {
                    var value = Value(A(p, "type"), A(p, "default"));
                    foreach (var element in p.Elements("Element")) value.AddElementValue(A(element, "member"), A(element, "value"));
                    var section = A(p, "section");
                    if (section != null && !sections.ContainsKey(section))
                        sections[section] = connector.AddParameterSection(builder.AddStringRef(null, section, section));
                    var target = section == null ? (IBuilderAddParameter)connector : sections[section];
                    var parameter = target.AddParameter((int)A(p, "id").ConvertToUInt(), A(p, "type"), builder.AddStringRef(null, A(p, "name"), A(p, "name")), value);
                    parameter.SetAttributeOfflineAccess((AccessRight)System.Enum.Parse(typeof(AccessRight), A(p, "offlineAccess", "ReadWrite")));
                    parameter.SetAttributeOnlineAccess((AccessRight)System.Enum.Parse(typeof(AccessRight), A(p, "onlineAccess", "Read")));
                    parameter.SetAttributeChannel((ChannelType)System.Enum.Parse(typeof(ChannelType), A(p, "channel", "None")));
                    parameter.SetAttributeDownload(A(p, "download", "true") == "true");
                    if (A(p, "description") != null) parameter.SetDescription(builder.AddStringRef(null, A(p, "name"), A(p, "description")));
                }
            }
            return builder;
        }
    }
}
