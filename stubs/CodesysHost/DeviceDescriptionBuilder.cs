// Stand-in for the CODESYS host API: the device description builder interfaces.
using System.Xml;

namespace _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Declares only builder interfaces, with no implementation. An IBuilder6 creates string refs,
    /// value types, enum and struct types, file refs, device identification and info. CreateDevice2
    /// returns the device, whose connectors take parameter sections and parameters.
    /// </summary>
    public interface IBuilderStringRef { }
    public interface IBuilderFileRef { }
    public interface IBuilderDeviceIdentification { }
    public interface IBuilderAdapter { }
    public interface IBuilderVarAdapter : IBuilderAdapter { }
    public interface IBuilderSlotAdapter : IBuilderAdapter { }

    public interface IBuilderValueType
    {
        void SetDefaultValue(string value);
        void AddElementValue(string member, string value);
    }

    public interface IBuilderEnumType
    {
        void AddEnum(string identifier, IBuilderValueType value, IBuilderStringRef visibleName);
    }

    public interface IBuilderStructType
    {
        void AddComponent(string identifier, string type, IBuilderValueType defaultValue, IBuilderStringRef visibleName);
    }

    public interface IBuilderDeviceInfo
    {
        void AddCategory(int category);
        void AddFileRef(string identifier, IBuilderFileRef fileRef);
    }

    public interface IBuilder
    {
        IBuilderStringRef AddStringRef(string language, string identifier, string text);
        IBuilderValueType CreateValueType(string type);
        IBuilderEnumType AddEnumType(string name, string baseType);
    }

    public interface IBuilder6 : IBuilder
    {
        IBuilderStructType AddStructType(string name);
        IBuilderFileRef AddFileRef(string language, string location, string identifier, string fileName);
        IBuilderDeviceIdentification CreateDeviceIdentification(int type, string id, string version);
        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string orderNumber, IBuilderStringRef image, IBuilderStringRef icon);
        IBuilderDevice2 CreateDevice2(bool hideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);
    }

    public interface IBuilderSetDescription
    {
        void SetDescription(IBuilderStringRef description);
    }

    public interface IBuilderAddCustomType
    {
        void AddCustomType(XmlElement customItem);
    }

    public interface IBuilderParameter : IBuilderAddCustomType, IBuilderSetDescription
    {
        void SetAttributeOfflineAccess(AccessRight access);
        void SetAttributeOnlineAccess(AccessRight access);
        void SetAttributeDownload(bool download);
        void SetAttributeChannel(ChannelType channel);
        void SetAttributeFunctional(bool functional);
    }

    public interface IBuilderAddParameter
    {
        IBuilderParameter AddParameter(int id, string type, IBuilderStringRef name, IBuilderValueType defaultValue);
        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
    }

    public interface IBuilderParameterSection : IBuilderAddParameter { }

    public interface IBuilderConnector
    {
        void SetConnectorId(int id);
        void SetExplicit(bool isExplicit);
        void SetConnectorRole(ConnectorRole role);
        void SetHostPath(int hostPath);
        void SetInterfaceName(IBuilderStringRef name);
    }

    public interface IBuilderConnector2 : IBuilderConnector, IBuilderAddParameter { }

    public interface IBuilderAddConnector2
    {
        IBuilderConnector2 AddConnector2(int moduleType, string interfaceName, IBuilderAdapter adapter);
    }

    public interface IBuilderDeviceModuleElements
    {
        IBuilderVarAdapter CreateVarAdapter();
        IBuilderSlotAdapter CreateSlotAdapter(int count, bool allowEmpty);
    }

    public interface IBuilderDevice2 : IBuilderDeviceModuleElements, IBuilderAddConnector2 { }

    public interface IBuilderDevice3 : IBuilderDevice2
    {
        void SetShowParamsInDevDescOrder(bool show);
    }
}
