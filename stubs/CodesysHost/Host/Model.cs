// Stand-in for the CODESYS host: the project objects, devices, connectors and parameters it keeps in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Keeps the project in memory. A MetaObject ties each object to its project, guid, parent and
    /// name, and DeviceObject uses the host's object table for ancestor and name lookups.
    /// Constructing or cloning a DeviceObject copies its connectors, and each copied connector
    /// copies its parameter set and data elements, so no two devices share them; the copies drop
    /// ValueChanged handlers. A connector also serves as the builder's connector, and parameters
    /// added that way hold only their initial ValueType until Build resolves them against the
    /// TypeTable. Build gives structure types their sub-elements. Values come from the parent's
    /// member overrides, the element's own default, or the IEC initial value, and an enumeration
    /// identifier is stored as its member's value. TypeTable.Key drops everything up to the first
    /// colon, so "localTypes:t_Mode" looks up "t_Mode". A parameter set throws on a second
    /// parameter with the same id.
    /// </summary>
    internal class MetaObject : IMetaObject, IMetaObjectStub
    {
        public int ProjectHandle { get; set; }
        public Guid ObjectGuid { get; set; }
        public Guid ParentObjectGuid { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public IObject Object { get; set; }
        public Type ObjectType => Object.GetType();
        public object[] Properties => Object is DeviceObject device ? new object[] { device.Description } : new object[0];
    }

    internal abstract class HostObject : IObject
    {
        public IMetaObject MetaObject { get; internal set; }
        internal abstract HostObject Clone();
    }

    internal class ApplicationObject : HostObject
    {
        internal override HostObject Clone() => new ApplicationObject();
    }

    internal class DeviceObject : HostObject, IDeviceObject13
    {
        internal DeviceObject(DeviceDescription description, IEnumerable<Connector> connectors)
        {
            Description = description;
            SetConnectors(connectors);
        }

        internal void SetConnectors(IEnumerable<Connector> connectors) => Connectors = connectors.Select(c => (IConnector)c.Clone(this)).ToList();

        internal DeviceDescription Description { get; set; }
        public IList<IConnector> Connectors { get; private set; }
        public IDeviceIdentificationInfo DeviceIdentification => Description.DeviceIdentification;
        public IDeviceInfoData DeviceInfo => Description.DeviceInfo;
        public bool Disable { get; set; }
        public bool InheritedDisable => Disable || StandInHost.Current.Objects.Ancestors(MetaObject).Any(m => (m.Object as DeviceObject)?.Disable == true);
        public bool CanRename => true;

        public bool CheckName(string name) =>
            Regex.IsMatch(name ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$") &&
            !StandInHost.Current.Objects.Project(MetaObject).All.Any(m => m != MetaObject && string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        internal override HostObject Clone() => new DeviceObject(Description, Connectors.Cast<Connector>()) { Disable = Disable };
    }

    internal class Connector : IConnector3, IBuilderConnector2
    {
        internal Connector(int moduleType, string interfaceType, TypeTable types)
        {
            ModuleType = moduleType;
            Interface = interfaceType;
            HostParameterSet = new ParameterSet(this, types);
        }

        public int ModuleType { get; }
        internal string Interface { get; }
        internal int ConnectorId { get; private set; }
        internal string InterfaceName { get; private set; }
        internal bool Explicit { get; private set; }
        internal int HostPath { get; private set; }
        public ConnectorRole ConnectorRole { get; private set; }
        public IParameterSet HostParameterSet { get; private set; }
        internal DeviceObject Device { get; private set; }

        public IDeviceObject GetDeviceObject() => Device;
        public IDeviceObject GetHost() => Device;

        public void SetConnectorId(int id) => ConnectorId = id;
        public void SetExplicit(bool isExplicit) => Explicit = isExplicit;
        public void SetConnectorRole(ConnectorRole role) => ConnectorRole = role;
        public void SetHostPath(int hostPath) => HostPath = hostPath;
        public void SetInterfaceName(IBuilderStringRef name) => InterfaceName = (name as StringRef)?.Text;

        public IBuilderParameter AddParameter(int id, string type, IBuilderStringRef name, IBuilderValueType defaultValue) =>
            ((ParameterSet)HostParameterSet).Add(new Parameter(id, (name as StringRef)?.Text, type) { Init = defaultValue as ValueType });

        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name) => new ParameterSection(this, (name as StringRef)?.Text);

        internal Connector Clone(DeviceObject device)
        {
            var clone = (Connector)MemberwiseClone();
            clone.Device = device;
            clone.HostParameterSet = ((ParameterSet)HostParameterSet).Clone(clone);
            return clone;
        }
    }

    internal class ParameterSection : IParameterSection, IBuilderParameterSection
    {
        private readonly Connector connector;

        internal ParameterSection(Connector connector, string name)
        {
            this.connector = connector;
            Name = name;
        }

        public string Name { get; }

        public IBuilderParameter AddParameter(int id, string type, IBuilderStringRef name, IBuilderValueType defaultValue)
        {
            var parameter = (Parameter)connector.AddParameter(id, type, name, defaultValue);
            parameter.Section = this;
            return parameter;
        }

        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name) => connector.AddParameterSection(name);
    }

    internal class ParameterSet : IParameterSet
    {
        private readonly List<Parameter> parameters = new List<Parameter>();
        private readonly Connector connector;
        private readonly TypeTable types;

        internal ParameterSet(Connector connector, TypeTable types)
        {
            this.connector = connector;
            this.types = types;
        }

        public IParameter GetParameter(long id) => parameters.FirstOrDefault(p => p.Id == id);

        public void RemoveParameter(long id) => parameters.RemoveAll(p => p.Id == id);

        public IParameter AddParameter(long id, string name, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channel, string type)
        {
            var parameter = Add(new Parameter(id, name, type) { ChannelType = channel, OnlineAccess = onlineAccess, OfflineAccess = offlineAccess });
            parameter.Build(types);
            return parameter;
        }

        internal Parameter Add(Parameter parameter)
        {
            if (GetParameter(parameter.Id) != null) throw new ArgumentException($"Parameter {parameter.Id:X} already exists");
            parameter.Connector = connector;
            parameters.Add(parameter);
            return parameter;
        }

        internal void Build() => parameters.ForEach(p => p.Build(types));

        internal ParameterSet Clone(Connector owner)
        {
            var clone = new ParameterSet(owner, types);
            clone.parameters.AddRange(parameters.Select(p => (Parameter)p.Clone(owner)));
            return clone;
        }

        public IEnumerator GetEnumerator() => parameters.GetEnumerator();
    }

    // The enumeration and structure types of a device description, by name without the "std:"/"localTypes:" prefix.
    internal class TypeTable
    {
        internal readonly Dictionary<string, EnumType> Enums = new Dictionary<string, EnumType>();
        internal readonly Dictionary<string, StructType> Structs = new Dictionary<string, StructType>();

        internal static string Key(string type) => type?.Substring(type.IndexOf(':') + 1);
        internal EnumType Enum(string type) => Enums.TryGetValue(Key(type) ?? string.Empty, out var e) ? e : null;
        internal StructType Struct(string type) => Structs.TryGetValue(Key(type) ?? string.Empty, out var s) ? s : null;

        // Initial value of an IEC elementary type.
        internal static string InitialValue(string type)
        {
            var key = Key(type)?.ToUpperInvariant() ?? string.Empty;
            if (key == "BOOL") return "FALSE";
            return Regex.IsMatch(key, "^(U?(S|D|L)?INT|BYTE|L?D?WORD|L?REAL)$") ? "0" : string.Empty;
        }
    }

    internal class DataElement : IDataElement2
    {
        private string value;
        private TypeTable types;
        private DataElementCollection subElements = new DataElementCollection();

        internal DataElement(string identifier, string visibleName, string type)
        {
            Identifier = identifier;
            VisibleName = visibleName;
            Type = type;
        }

        internal string Identifier { get; }
        public string VisibleName { get; }
        public string Type { get; }
        internal ValueType Init { get; set; }
        internal event Action ValueChanged;

        public string Value
        {
            get => value;
            set
            {
                this.value = Normalize(value);
                ValueChanged?.Invoke();
            }
        }

        public bool HasSubElements => subElements.Count > 0;
        public IDataElementCollection SubElements => subElements;
        public IEnumerationValue EnumerationValue => types?.Enum(Type)?.Values.FirstOrDefault(v => v.Value == Value);
        public virtual bool CanWatch => false;
        public virtual IOnlineVarRef CreateWatch() => throw new InvalidOperationException($"{VisibleName} cannot be watched");

        // Creates the sub-elements of a structured type and sets the initial values.
        internal void Build(TypeTable table)
        {
            types = table;
            subElements = new DataElementCollection();
            foreach (var component in table.Struct(Type)?.Components ?? Enumerable.Empty<StructComponent>())
            {
                var element = new DataElement(component.Identifier, component.VisibleName, component.Type) { Init = component.Default };
                element.Build(table);
                if (Init != null && Init.Elements.TryGetValue(component.Identifier, out var elementValue)) element.value = element.Normalize(elementValue);
                subElements.Add(element);
            }
            value = Normalize(Init?.Default ?? TypeTable.InitialValue(Type));
        }

        // An enumeration holds the value of its member; a member's identifier stands for that value.
        private string Normalize(string text) => types?.Enum(Type)?.Values.FirstOrDefault(v => v.Identifier == text)?.Value ?? text;

        internal virtual DataElement Clone(Connector owner)
        {
            var clone = (DataElement)MemberwiseClone();
            clone.ValueChanged = null;
            clone.subElements = new DataElementCollection();
            foreach (DataElement element in subElements) clone.subElements.Add(element.Clone(owner));
            return clone;
        }
    }

    internal class DataElementCollection : IDataElementCollection
    {
        private readonly List<DataElement> elements = new List<DataElement>();

        public int Count => elements.Count;
        public IDataElement this[string name] => elements.FirstOrDefault(e => e.Identifier == name);
        public bool Contains(string name) => this[name] != null;
        internal void Add(DataElement element) => elements.Add(element);
        public IEnumerator GetEnumerator() => elements.GetEnumerator();
    }

    internal class Parameter : DataElement, IParameter13, IBuilderParameter
    {
        internal Parameter(long id, string visibleName, string type) : base(visibleName, visibleName, type) { Id = id; }

        public long Id { get; }
        public IList<ICustomItem> CustomItems { get; private set; } = new List<ICustomItem>();
        public IParameterSection Section { get; internal set; }
        public ChannelType ChannelType { get; internal set; }
        internal AccessRight OnlineAccess { get; set; }
        internal AccessRight OfflineAccess { get; set; }
        internal bool Download { get; private set; }
        internal bool Functional { get; private set; }
        internal string Description { get; private set; }
        public string DriverSpecific { get; set; }
        internal Connector Connector { get; set; }

        public AccessRight GetAccessRight(bool online) => online ? OnlineAccess : OfflineAccess;
        public void SetAccessRight(bool online, AccessRight access)
        {
            if (online) OnlineAccess = access;
            else OfflineAccess = access;
        }

        public override bool CanWatch => true;
        public override IOnlineVarRef CreateWatch() => StandInHost.Current.Online.CreateWatch(this);

        public void SetAttributeOfflineAccess(AccessRight access) => OfflineAccess = access;
        public void SetAttributeOnlineAccess(AccessRight access) => OnlineAccess = access;
        public void SetAttributeDownload(bool download) => Download = download;
        public void SetAttributeChannel(ChannelType channel) => ChannelType = channel;
        public void SetAttributeFunctional(bool functional) => Functional = functional;
        public void SetDescription(IBuilderStringRef description) => Description = (description as StringRef)?.Text;
        public void AddCustomType(XmlElement customItem) => CustomItems.Add(new CustomItem(customItem.OuterXml));

        internal override DataElement Clone(Connector owner)
        {
            var clone = (Parameter)base.Clone(owner);
            clone.Connector = owner;
            clone.CustomItems = new List<ICustomItem>(CustomItems);
            return clone;
        }
    }

    internal class CustomItem : ICustomItem
    {
        internal CustomItem(string data) { Data = data; }
        public string Data { get; }
    }

    internal class DeviceDescription : IDeviceDescription, IDeviceProperty
    {
        public IList<IConnector> Connectors { get; internal set; }
        public IDeviceIdentificationInfo DeviceIdentification { get; internal set; }
        public IDeviceInfoData DeviceInfo { get; internal set; }
        internal bool ShowParamsInDevDescOrder { get; set; }
    }

    internal class DeviceInfoData : IDeviceInfoData, IAdditionalFiles
    {
        internal readonly Dictionary<string, FileRef> Files = new Dictionary<string, FileRef>();

        public string Name { get; internal set; }
        public string Vendor { get; internal set; }
        internal string Description { get; set; }
        internal string OrderNumber { get; set; }
        public IAdditionalFiles AdditionalFiles => this;
        public IEnumerable<string> FileRefKeys => Files.Keys;
        public IRepositoryFileReference2 this[string key] => Files.TryGetValue(key, out var file) ? file : null;
    }

    // A file of a device description, kept in memory as it was when the description was installed.
    internal class FileRef : IBuilderFileRef, IRepositoryFileReference2
    {
        internal FileRef(string fileName) { FileName = fileName; }

        internal string FileName { get; }
        internal byte[] Content { get; set; }
        public string GetFilePath { get; internal set; }

        public Stream OpenFileStream() => new MemoryStream(Content, false);
    }
}
