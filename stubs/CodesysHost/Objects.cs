// Stand-in for the CODESYS host API: object manager, meta objects and their events.
using System;
using System.Collections;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Host;

namespace _3S.CoDeSys.Core.Objects
{
    public interface IObject
    {
        IMetaObject MetaObject { get; }
    }

    public interface IMetaObject
    {
        IObject Object { get; }
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        string Name { get; }
        int Index { get; }
    }

    public interface IMetaObjectStub
    {
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        string Name { get; }
        Type ObjectType { get; }
        object[] Properties { get; }
    }

    public interface IObjectManager4
    {
        IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid);
        IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid);
        IMetaObject GetObjectToModify(IMetaObject metaObject);
        void SetObject(IMetaObject metaObject, bool modified, object reserved = null);
        System.Collections.Generic.IEnumerable<Guid> GetAllObjects(int projectHandle);
        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid objectGuid);
        void RenameObject(int projectHandle, Guid objectGuid, string newName);
        event EventHandler<ObjectAddingEventArgs> ObjectAdding;
        event EventHandler<ObjectEventArgs> ObjectAdded;
        event EventHandler<ObjectRemovingEventArgs> ObjectRemoving2;
        event EventHandler<ObjectRemovedEventArgs> ObjectRemoved;
        event EventHandler<ProjectLoadedEventArgs> ProjectLoaded;
        event EventHandler<ProjectClosingEventArgs> ProjectClosing;
    }

    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException(Guid objectGuid) : base($"Invalid object guid {objectGuid}") { }
    }

    public class ObjectAddingEventArgs : EventArgs
    {
        internal ObjectAddingEventArgs(IObject obj, Guid parentObjectGuid, int index, string name)
        {
            Object = obj;
            ParentObjectGuid = parentObjectGuid;
            Index = index;
            Name = name;
        }

        public IObject Object { get; }
        public Guid ParentObjectGuid { get; }
        public int Index { get; }
        public string Name { get; }
        internal Exception CancelReason { get; private set; }
        public void Cancel(Exception reason) => CancelReason = reason;
    }

    public class ObjectAddingEventArgs2 : ObjectAddingEventArgs
    {
        internal ObjectAddingEventArgs2(IObject obj, Guid parentObjectGuid, int index, string name, IObject pastedObject)
            : base(obj, parentObjectGuid, index, name) { PastedObject = pastedObject; }

        public IObject PastedObject { get; }
    }

    public class ObjectEventArgs : EventArgs
    {
        internal ObjectEventArgs(int projectHandle, Guid objectGuid) { ProjectHandle = projectHandle; ObjectGuid = objectGuid; }
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
    }

    public class ObjectRemovingEventArgs : EventArgs
    {
        internal ObjectRemovingEventArgs(int projectHandle, Guid objectGuid, Guid rootObjectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            RootObjectGuid = rootObjectGuid;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public Guid RootObjectGuid { get; }
        internal Exception CancelReason { get; private set; }
        public void Cancel(Exception reason) => CancelReason = reason;
    }

    public class ObjectRemovedEventArgs : EventArgs
    {
        internal ObjectRemovedEventArgs(IMetaObject metaObject) { MetaObject = metaObject; }
        public IMetaObject MetaObject { get; }
    }

    public class ProjectLoadedEventArgs : EventArgs
    {
    }

    public class ProjectClosingEventArgs : EventArgs
    {
        internal ProjectClosingEventArgs(int projectHandle) { ProjectHandle = projectHandle; }
        public int ProjectHandle { get; }
    }

    public static class SystemInstances
    {
        /// <summary>
        /// Both values come from the StandInHost constructed last, so reading them before any host
        /// has been constructed throws a NullReferenceException instead of reaching a running IDE.
        /// </summary>
        public static Core.IEngine Engine => StandInHost.Current.Engine;
        public static MessageStorage MessageStorage => StandInHost.Current.MessageStorage;
    }
}

namespace _3S.CoDeSys.ObjectManagerUtilities
{
    using _3S.CoDeSys.Core.Objects;

    public interface IObjectManagerUtilities
    {
        IMetaObjectStub FindOwningObject(int projectHandle, Guid objectGuid, Type ownerType);
        IEnumerable GetAllObjects(int projectHandle, Type objectType, Guid parentGuid);
    }
}
