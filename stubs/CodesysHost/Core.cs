// Stand-in for the CODESYS host API: engine, projects, component manager and dependency injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _3S.CoDeSys.Host;

namespace _3S.CoDeSys.Core
{
    /// <summary>
    /// Engine reads projects and the message service from StandInHost.Current. ComponentManager
    /// scans an assembly's types, recording [TypeGuid] classes and creating [SystemInterface]
    /// classes at once, and Instances hands out one cached object per concrete matching class.
    /// ComponentModel sets each property marked with an inject attribute to a provider. That
    /// provider wraps the factory registered either for the property's first generic argument or
    /// for the attribute's guid, and InjectionComplete is called afterwards. The provider calls
    /// that factory on every read of Value as well as on Create. An unregistered type or guid makes
    /// the dictionary lookup throw.
    /// </summary>
    public interface IEngine
    {
        ProjectCollection Projects { get; }
        EditorManager EditorManager { get; }
    }

    public class ProjectCollection
    {
        public Project PrimaryProject { get; internal set; }
    }

    public class Project
    {
        internal Project(int handle, string path) { Handle = handle; Path = path; }
        public int Handle { get; }
        public string Path { get; }
    }

    public interface IEditor
    {
        void Reload();
    }

    public class EditorManager
    {
        internal readonly List<DeviceEditorView> Open = new List<DeviceEditorView>();

        public IEnumerable<IEditor> GetEditors(int projectHandle, Guid objectGuid) =>
            Open.Where(e => e.ProjectHandle == projectHandle && e.ObjectGuid == objectGuid).ToList();
    }
}

namespace _3S.CoDeSys.Core.SystemInstances
{
    public static class Engine
    {
        public static Core.ProjectCollection Projects => StandInHost.Current.Engine.Projects;
        public static Messages.MessageService MessageService => StandInHost.Current.MessageService;
    }
}

namespace _3S.CoDeSys.Core.Components
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SystemInterfaceAttribute : Attribute
    {
        public SystemInterfaceAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TypeGuidAttribute : Attribute
    {
        public TypeGuidAttribute(string guid) { Guid = new Guid(guid); }
        public Guid Guid { get; }
    }

    public class CannotCreateSystemInstanceException : Exception
    {
        public CannotCreateSystemInstanceException(Guid objectGuid) : base($"Cannot create system instance {objectGuid}") { }
    }

    public class ComponentManager
    {
        public static ComponentManager Singleton { get; } = new ComponentManager();

        public event EventHandler AllSystemInstancesCreated;

        private readonly Dictionary<Guid, Type> typeGuids = new Dictionary<Guid, Type>();
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        internal void Register(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                var guid = type.GetCustomAttribute<TypeGuidAttribute>();
                if (guid != null) typeGuids[guid.Guid] = type;
                if (type.GetCustomAttribute<SystemInterfaceAttribute>() != null && !instances.ContainsKey(type))
                    instances[type] = Activator.CreateInstance(type);
            }
        }

        internal void RaiseAllSystemInstancesCreated() => AllSystemInstancesCreated?.Invoke(this, EventArgs.Empty);

        // One instance per [TypeGuid] class that implements T.
        internal IEnumerable<T> Instances<T>() =>
            typeGuids.Values.Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract).Select(t =>
            {
                if (!instances.TryGetValue(t, out var o)) instances[t] = o = Activator.CreateInstance(t);
                return (T)o;
            }).ToList();
    }
}

namespace _3S.CoDeSys.Core.ComponentModel
{
    public interface IDependencyInjectable
    {
        void InjectionComplete();
    }

    public interface ISharedSingleInstanceProvider<T>
    {
        T Value { get; }
    }

    public interface ISingleInstanceProvider<T>
    {
        T Create();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InjectSingleInstanceAttribute : Attribute
    {
        public bool Shared { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InjectSpecificInstanceAttribute : Attribute
    {
        public InjectSpecificInstanceAttribute(string typeGuid) { TypeGuid = new Guid(typeGuid); }
        public Guid TypeGuid { get; }
        public bool Shared { get; set; }
    }

    public class ComponentModel
    {
        public static ComponentModel Singleton { get; } = new ComponentModel();

        private readonly Dictionary<Type, Func<object>> byType = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Guid, Func<object>> byGuid = new Dictionary<Guid, Func<object>>();

        internal void Register(Type type, Func<object> create) => byType[type] = create;
        internal void Register(Guid typeGuid, Func<object> create) => byGuid[typeGuid] = create;

        public void InjectDependencies(object target, Type targetType)
        {
            foreach (var property in targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var specific = property.GetCustomAttribute<InjectSpecificInstanceAttribute>();
                if (specific == null && property.GetCustomAttribute<InjectSingleInstanceAttribute>() == null) continue;
                var serviceType = property.PropertyType.GetGenericArguments()[0];
                var create = specific != null ? byGuid[specific.TypeGuid] : byType[serviceType];
                var provider = Activator.CreateInstance(typeof(Provider<>).MakeGenericType(serviceType), create);
                property.SetValue(target, provider);
            }
            (target as IDependencyInjectable)?.InjectionComplete();
        }

        private class Provider<T> : ISharedSingleInstanceProvider<T>, ISingleInstanceProvider<T>
        {
            private readonly Func<object> create;

            public Provider(Func<object> create) { this.create = create; }

            public T Value => (T)create();
            public T Create() => (T)create();
        }
    }
}
