// Stand-in for the CODESYS host API: device objects, connectors, parameters, device manager and repository.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;

namespace _3S.CoDeSys.DeviceObject
{
    /// <summary>
    /// Declares the enums, event data and interfaces used for device objects, connectors, parameter
    /// sets, the device manager, catalogue matching, importers and the repository. The two
    /// event-argument classes are the only types here that carry code, and their constructors are
    /// internal. The empty marker classes at the end give those namespaces a type, so using
    /// directives that name them compile.
    /// </summary>
    public enum AccessRight
    {
        None,
        Read,
        ReadOnly,
        ReadWrite,
        NotAvailable,
        WriteImportOnly
    }

    public enum ChannelType
    {
        None,
        Input,
        Output
    }

    public enum ConnectorRole
    {
        Child,
        Parent
    }

    // Parent: the device is added below the selected object; Child: beside the selected child.
    public enum AddDeviceContext
    {
        Parent,
        Child
    }

    public class DeviceCancelEventArgs : EventArgs
    {
        internal DeviceCancelEventArgs(Guid objectGuid) { ObjectGuid = objectGuid; }
        public Guid ObjectGuid { get; }
    }

    public class DeviceEventArgs : EventArgs
    {
        internal DeviceEventArgs(Guid objectGuid) { ObjectGuid = objectGuid; }
        public Guid ObjectGuid { get; }
    }

    public interface IDeviceIdentificationInfo
    {
        int Type { get; }
        string Id { get; }
    }

    public interface IDeviceInfoData
    {
        string Name { get; }
        string Vendor { get; }
        IAdditionalFiles AdditionalFiles { get; }
    }

    public interface IAdditionalFiles
    {
        IEnumerable<string> FileRefKeys { get; }
        IRepositoryFileReference2 this[string key] { get; }
    }

    public interface IRepositoryFileReference2
    {
        Stream OpenFileStream();
        string GetFilePath { get; }
    }

    public interface IRepositorySource
    {
    }

    public interface IDeviceDescription
    {
        IList<IConnector> Connectors { get; }
        IDeviceIdentificationInfo DeviceIdentification { get; }
        IDeviceInfoData DeviceInfo { get; }
    }

    public interface IDeviceRepository
    {
        IEnumerable GetAllDevices();
    }

    public interface IDeviceProperty
    {
        IDeviceIdentificationInfo DeviceIdentification { get; }
    }

    public interface IDeviceObject : IObject
    {
        IList<IConnector> Connectors { get; }
        IDeviceIdentificationInfo DeviceIdentification { get; }
        IDeviceInfoData DeviceInfo { get; }
        bool Disable { get; }
        bool CanRename { get; }
        bool CheckName(string name);
    }

    public interface IDeviceObject13 : IDeviceObject
    {
        bool InheritedDisable { get; }
    }

    public interface IExplicitConnector : IObject
    {
    }

    public interface IConnector
    {
        int ModuleType { get; }
        ConnectorRole ConnectorRole { get; }
        IParameterSet HostParameterSet { get; }
        IDeviceObject GetDeviceObject();
    }

    public interface IConnector3 : IConnector
    {
        IDeviceObject GetHost();
    }

    public interface IDeviceManagerInfo
    {
        IObject Object { get; }
        Guid ObjectGuid { get; }
        int ProjectHandle { get; }
        bool IsDevice { get; }
        IEnumerable<IConnector> FindConnectors(int moduleType, ConnectorRole role);
    }

    public interface IDeviceManager
    {
        IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentConnector);
        IDeviceManagerInfo GetParent(IConnector childConnector);
        event EventHandler<DeviceCancelEventArgs> DeviceUpdating;
        event EventHandler<DeviceEventArgs> DeviceUpdated;
    }

    public interface IDeviceCatalogueFactory2
    {
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice);
        bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context);
    }

    public interface IDeviceDescriptionImporter
    {
        string Name { get; }
        string FileFilter { get; }
        IBuilder6 Import(Stream stream, string fileName, out string deviceName);
    }

    public interface ICustomItem
    {
        string Data { get; }
    }

    public interface IEnumerationValue
    {
        string VisibleName { get; }
    }

    public interface IDataElementCollection : IEnumerable
    {
        IDataElement this[string name] { get; }
        bool Contains(string name);
    }

    public interface IDataElement
    {
        string Value { get; set; }
        string VisibleName { get; }
        bool HasSubElements { get; }
        IDataElementCollection SubElements { get; }
        IEnumerationValue EnumerationValue { get; }
    }

    public interface IDataElement2 : IDataElement
    {
        bool CanWatch { get; }
        IOnlineVarRef CreateWatch();
    }

    public interface IParameterSection
    {
        string Name { get; }
    }

    public interface IParameter : IDataElement
    {
        long Id { get; }
        IList<ICustomItem> CustomItems { get; }
        IParameterSection Section { get; }
    }

    public interface IParameter13 : IParameter
    {
        string Type { get; }
        ChannelType ChannelType { get; }
        AccessRight GetAccessRight(bool online);
        void SetAccessRight(bool online, AccessRight access);
        string DriverSpecific { get; set; }
    }

    public interface IParameterSet : IEnumerable
    {
        IParameter GetParameter(long id);
        void RemoveParameter(long id);
        IParameter AddParameter(long id, string name, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channel, string type);
    }
}

namespace _3S.CoDeSys.DeviceObject.DeviceIdentification { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.DeviceObject.ObjectPropertyWindow { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.DeviceObject.PropertyAttributes { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.Common { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.Core.Controller { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.Core.Engine { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.Core.Precompile { internal class NamespaceMarker { } }
namespace _3S.CoDeSys.DataObject { internal class NamespaceMarker { } }
namespace __CODESYS_DeviceEditor.DeviceEditor { internal class NamespaceMarker { } }
namespace __CODESYS_ObjectManager.ObjectManager { internal class NamespaceMarker { } }
