// Stand-in for the CODESYS host: object manager, device manager, device repository and object utilities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.ObjectManagerUtilities;

namespace _3S.CoDeSys.Host
{
    internal class ProjectData
    {
        internal ProjectData(int handle, string path)
        {
            Handle = handle;
            Path = path;
        }

        internal int Handle { get; }
        internal string Path { get; }
        internal List<MetaObject> All { get; } = new List<MetaObject>();

        internal IEnumerable<MetaObject> Children(Guid parent) => All.Where(m => m.ParentObjectGuid == parent).OrderBy(m => m.Index).ToList();
        internal IEnumerable<MetaObject> Tree(Guid parent) => Children(parent).SelectMany(m => new[] { m }.Concat(Tree(m.ObjectGuid)));
    }

    internal class HostEngine : IEngine
    {
        public ProjectCollection Projects { get; } = new ProjectCollection();
        public EditorManager EditorManager { get; } = new EditorManager();
    }

    internal class ObjectManager : IObjectManager4
    {
        internal readonly Dictionary<string, ProjectData> Projects = new Dictionary<string, ProjectData>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<ObjectAddingEventArgs> ObjectAdding;
        public event EventHandler<ObjectEventArgs> ObjectAdded;
        public event EventHandler<ObjectRemovingEventArgs> ObjectRemoving2;
        public event EventHandler<ObjectRemovedEventArgs> ObjectRemoved;
        public event EventHandler<ProjectLoadedEventArgs> ProjectLoaded;
        public event EventHandler<ProjectClosingEventArgs> ProjectClosing;

        internal ProjectData Project(int handle) => Projects.Values.FirstOrDefault(p => p.Handle == handle);
        internal ProjectData Project(IMetaObject meta) => Project(((MetaObject)meta).ProjectHandle);
        internal MetaObject Find(int handle, Guid guid) => Project(handle)?.All.FirstOrDefault(m => m.ObjectGuid == guid);

        internal IEnumerable<MetaObject> Ancestors(IMetaObject meta)
        {
            for (var m = Find(((MetaObject)meta).ProjectHandle, meta.ParentObjectGuid); m != null; m = Find(m.ProjectHandle, m.ParentObjectGuid))
                yield return m;
        }

        public IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid) => Find(projectHandle, objectGuid);
        public IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid) => Find(projectHandle, objectGuid);
        public IMetaObject GetObjectToModify(IMetaObject metaObject) => metaObject;

        // Objects are changed in place, so there is nothing left to commit.
        public void SetObject(IMetaObject metaObject, bool modified, object reserved = null)
        {
        }

        public IEnumerable<Guid> GetAllObjects(int projectHandle) => Project(projectHandle).Tree(Guid.Empty).Select(m => m.ObjectGuid).ToList();
        public IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid objectGuid) => Find(projectHandle, objectGuid);
        public void RenameObject(int projectHandle, Guid objectGuid, string newName) => Find(projectHandle, objectGuid).Name = newName;

        // Returns why the plug-in cancelled the change, or null.
        internal Exception Add(ProjectData project, HostObject obj, Guid parent, string name, int index, HostObject pastedObject)
        {
            var adding = pastedObject == null ? new ObjectAddingEventArgs(obj, parent, index, name) : new ObjectAddingEventArgs2(obj, parent, index, name, pastedObject);
            ObjectAdding?.Invoke(this, adding);
            if (adding.CancelReason != null) return adding.CancelReason;

            var siblings = project.Children(parent).ToList();
            var position = index >= 0 && index < siblings.Count ? index : siblings.Count;
            siblings.Skip(position).ToList().ForEach(m => m.Index++);
            var meta = new MetaObject { ProjectHandle = project.Handle, ObjectGuid = Guid.NewGuid(), ParentObjectGuid = parent, Name = name, Index = position, Object = obj };
            obj.MetaObject = meta;
            project.All.Add(meta);
            ObjectAdded?.Invoke(this, new ObjectEventArgs(project.Handle, meta.ObjectGuid));
            return null;
        }

        // Asks about every object of the subtree, then takes them out from the last child up.
        internal Exception Remove(ProjectData project, MetaObject root)
        {
            var subtree = new[] { root }.Concat(project.Tree(root.ObjectGuid)).ToList();
            foreach (var meta in subtree)
            {
                var removing = new ObjectRemovingEventArgs(project.Handle, meta.ObjectGuid, root.ObjectGuid);
                ObjectRemoving2?.Invoke(this, removing);
                if (removing.CancelReason != null) return removing.CancelReason;
            }
            foreach (var meta in Enumerable.Reverse(subtree))
            {
                project.All.Remove(meta);
                project.Children(meta.ParentObjectGuid).Where(m => m.Index > meta.Index).ToList().ForEach(m => m.Index--);
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs(meta));
            }
            return null;
        }

        internal void RaiseProjectLoaded() => ProjectLoaded?.Invoke(this, new ProjectLoadedEventArgs());
        internal void RaiseProjectClosing(int handle) => ProjectClosing?.Invoke(this, new ProjectClosingEventArgs(handle));
    }

    internal class DeviceManagerInfo : IDeviceManagerInfo
    {
        private readonly MetaObject meta;

        internal DeviceManagerInfo(MetaObject meta) { this.meta = meta; }

        public IObject Object => meta.Object;
        public Guid ObjectGuid => meta.ObjectGuid;
        public int ProjectHandle => meta.ProjectHandle;
        public bool IsDevice => meta.Object is IDeviceObject;

        public IEnumerable<IConnector> FindConnectors(int moduleType, ConnectorRole role) =>
            ((IDeviceObject)meta.Object).Connectors.Where(c => c.ModuleType == moduleType && c.ConnectorRole == role).ToList();
    }

    // A child device plugs into the parent connector of the device above it that has the same interface.
    internal class DeviceManager : IDeviceManager
    {
        private readonly ObjectManager objects;

        internal DeviceManager(ObjectManager objects) { this.objects = objects; }

        public event EventHandler<DeviceCancelEventArgs> DeviceUpdating;
        public event EventHandler<DeviceEventArgs> DeviceUpdated;

        public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentConnector)
        {
            var parent = (MetaObject)parentConnector.GetDeviceObject().MetaObject;
            return objects.Project(parent).Children(parent.ObjectGuid)
                .Where(m => (m.Object as DeviceObject)?.Connectors.Cast<Connector>().Any(c => c.ConnectorRole == ConnectorRole.Child &&
                            string.Equals(c.Interface, ((Connector)parentConnector).Interface, StringComparison.OrdinalIgnoreCase)) == true)
                .Select(m => (IDeviceManagerInfo)new DeviceManagerInfo(m)).ToList();
        }

        public IDeviceManagerInfo GetParent(IConnector childConnector)
        {
            var parent = objects.Ancestors(childConnector.GetDeviceObject().MetaObject).FirstOrDefault(m => m.Object is DeviceObject);
            return parent == null ? null : new DeviceManagerInfo(parent);
        }

        internal void Update(DeviceObject device, DeviceDescription description)
        {
            DeviceUpdating?.Invoke(this, new DeviceCancelEventArgs(device.MetaObject.ObjectGuid));
            device.Description = description;
            device.SetConnectors(description.Connectors.Cast<Connector>());
            DeviceUpdated?.Invoke(this, new DeviceEventArgs(device.MetaObject.ObjectGuid));
        }
    }

    internal class DeviceRepository : IDeviceRepository, IRepositorySource
    {
        internal List<DeviceDescription> Devices { get; } = new List<DeviceDescription>();

        public IEnumerable GetAllDevices() => Devices;

        // The files the description names are read from the installed file or from the folder beside it.
        internal DeviceDescription Install(Builder builder, string sourcePath, byte[] sourceContent)
        {
            var description = builder.Device.Description;
            description.Connectors.Cast<Connector>().ToList().ForEach(c => ((ParameterSet)c.HostParameterSet).Build());
            foreach (var file in ((DeviceInfoData)description.DeviceInfo).Files.Values)
            {
                var local = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sourcePath)), file.FileName);
                var isSource = string.Equals(Path.GetFileName(file.FileName), Path.GetFileName(sourcePath), StringComparison.OrdinalIgnoreCase) && sourceContent != null;
                file.GetFilePath = isSource ? sourcePath : local;
                file.Content = isSource ? sourceContent : File.ReadAllBytes(local);
            }
            // An earlier description with the same type and id is dropped here whatever its
            // version, whereas the CODESYS device repository keeps each installed version of a
            // device side by side.
            Devices.RemoveAll(d => d.DeviceIdentification.Type == description.DeviceIdentification.Type && d.DeviceIdentification.Id == description.DeviceIdentification.Id);
            Devices.Add(description);
            return description;
        }
    }

    internal class ObjectManagerUtilitiesService : IObjectManagerUtilities
    {
        private readonly ObjectManager objects;

        internal ObjectManagerUtilitiesService(ObjectManager objects) { this.objects = objects; }

        public IMetaObjectStub FindOwningObject(int projectHandle, Guid objectGuid, Type ownerType)
        {
            var meta = objects.Find(projectHandle, objectGuid);
            return meta == null ? null : objects.Ancestors(meta).FirstOrDefault(m => ownerType.IsInstanceOfType(m.Object));
        }

        public IEnumerable GetAllObjects(int projectHandle, Type objectType, Guid parentGuid) =>
            objects.Project(projectHandle).Children(parentGuid).Select(m => m.Object).Where(objectType.IsInstanceOfType).ToList();
    }
}
