// Stand-in for the CODESYS host: the entry point through which a start program or a test does what the IDE
// and its user would do. Everything is kept in memory; a project reopened from the same path shows the same tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.ComponentModel;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.ObjectManagerUtilities;

namespace _3S.CoDeSys.Host
{
    public class StandInHost
    {
        private const string DeviceDescriptionBuilderGuid = "{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}";
        private const string CompilerMessageCategoryGuid = "{97f48d64-a2a3-4856-b640-75c046e37ea9}";

        private ProjectData project;

        public StandInHost()
        {
            Current = this;
            Devices = new DeviceManager(Objects);
            Utilities = new ObjectManagerUtilitiesService(Objects);
            var model = ComponentModel.Singleton;
            model.Register(typeof(IDeviceRepository), () => Current.Repository);
            model.Register(typeof(IObjectManager4), () => Current.Objects);
            model.Register(typeof(IOnlineManager), () => Current.Online);
            model.Register(typeof(IMessageServiceWithKeys), () => Current.MessageService);
            model.Register(typeof(IDeviceManager), () => Current.Devices);
            model.Register(typeof(IObjectManagerUtilities), () => Current.Utilities);
            model.Register(typeof(ILanguageModelManager), () => Current.LanguageModel);
            model.Register(typeof(ILanguageModelManager10), () => Current.LanguageModel);
            model.Register(typeof(IEngine), () => Current.Engine);
            model.Register(new Guid(DeviceDescriptionBuilderGuid), () => new Builder());
            model.Register(new Guid(CompilerMessageCategoryGuid), () => Current.CompilerCategory);
        }

        public static StandInHost Current { get; private set; }

        public IEngine Engine { get; } = new HostEngine();
        public MessageService MessageService { get; } = new MessageService();
        public MessageStorage MessageStorage { get; } = new MessageStorage();
        internal ObjectManager Objects { get; } = new ObjectManager();
        internal DeviceManager Devices { get; }
        internal ObjectManagerUtilitiesService Utilities { get; }
        internal DeviceRepository Repository { get; } = new DeviceRepository();
        internal OnlineManager Online { get; } = new OnlineManager();
        internal LanguageModelManager LanguageModel { get; } = new LanguageModelManager();
        internal IMessageCategory CompilerCategory { get; } = new MessageCategory("Compile");

        // Errors shown to the user and messages stored by category, in order.
        public IEnumerable<string> Messages => MessageService.Shown.Concat(MessageStorage.Messages.Select(m => $"{((MessageCategory)m.Key).Name}: {m.Value.Severity}: {m.Value.Text}"));

        public IEnumerable<IDeviceDescription> InstalledDevices => Repository.Devices;

        // The objects of the open project, parents before their children.
        public IEnumerable<IMetaObject> ProjectObjects => project?.Tree(Guid.Empty) ?? Enumerable.Empty<IMetaObject>();

        // Creates the system interfaces and registers the plug-in's [TypeGuid] classes.
        public void Start(Assembly plugIn)
        {
            ComponentManager.Singleton.Register(plugIn);
            ComponentManager.Singleton.RaiseAllSystemInstancesCreated();
        }

        // Installs an XDD/XDC (or any file an importer takes) through the importer whose file filter names its extension.
        // A file the importer refuses installs nothing: its error is shown to the user, as the IDE does.
        public IDeviceDescription InstallDeviceFile(string path)
        {
            var extension = Path.GetExtension(path).TrimStart('.');
            var importer = ComponentManager.Singleton.Instances<IDeviceDescriptionImporter>()
                .First(i => Regex.Matches(i.FileFilter, @"\*\.(\w+)").Cast<Match>().Any(m => string.Equals(m.Groups[1].Value, extension, StringComparison.OrdinalIgnoreCase)));
            var content = File.ReadAllBytes(path);
            try
            {
                using (var stream = new MemoryStream(content))
                    return Repository.Install((Builder)importer.Import(stream, path, out _), path, content);
            }
            catch (Exception e)
            {
                MessageService.Error(e.Message);
                return null;
            }
        }

        public IDeviceDescription InstallDeviceDescription(string xmlPath) => Repository.Install(DeviceDescriptionFile.Read(xmlPath), xmlPath, null);

        public void OpenProject(string projectFilePath)
        {
            if (project != null) CloseProject();
            var path = Path.GetFullPath(projectFilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // No project file is read or written: a path not opened before in this host starts an
            // empty project, where the IDE would load the project stored in that file.
            if (!Objects.Projects.TryGetValue(path, out project))
                Objects.Projects[path] = project = new ProjectData(Objects.Projects.Count + 1, path);
            Engine.Projects.PrimaryProject = new Project(project.Handle, path);
            Objects.RaiseProjectLoaded();
        }

        public void CloseProject()
        {
            Objects.RaiseProjectClosing(project.Handle);
            Engine.EditorManager.Open.ToList().ForEach(CloseEditor);
            Engine.Projects.PrimaryProject = null;
            project = null;
        }

        public void ReloadProject()
        {
            var path = project.Path;
            CloseProject();
            OpenProject(path);
        }

        // Adds a device below the named parent (none: the project root, where a PLC also gets its application),
        // taken, as in the IDE's Add Device dialog, from what the catalogue offers there.
        public IDeviceObject AddDevice(string deviceId, string parentName, string name = null)
        {
            var offered = string.IsNullOrEmpty(parentName) ? InstalledDevices : ListCatalogue(parentName);
            var description = (DeviceDescription)offered.LastOrDefault(d => string.Equals(d.DeviceIdentification.Id, deviceId, StringComparison.OrdinalIgnoreCase));
            if (description == null)
            {
                MessageService.Error($"The device \"{deviceId}\" is not offered {(string.IsNullOrEmpty(parentName) ? "at the project root" : "below " + parentName)}");
                return null;
            }

            var parent = string.IsNullOrEmpty(parentName) ? Guid.Empty : Find(parentName).ObjectGuid;
            var device = new DeviceObject(description, description.Connectors.Cast<Connector>());
            if (!TryAdd(device, parent, name ?? UniqueName(description.DeviceInfo.Name), -1, null)) return null;
            if (parent == Guid.Empty) TryAdd(new ApplicationObject(), device.MetaObject.ObjectGuid, UniqueName("Application"), -1, null);
            return device;
        }

        // Pastes a copy of the named object and everything below it at the index (-1: last) below the parent.
        public IObject Paste(string objectName, string parentName, int index = -1) => PasteTree((MetaObject)Find(objectName), Find(parentName).ObjectGuid, index);

        // False when the plug-in cancels the removal.
        public bool Remove(string objectName) => Done(Objects.Remove(project, (MetaObject)Find(objectName)));

        public void UpdateDevice(string deviceName, string deviceId) =>
            Devices.Update((DeviceObject)Find(deviceName).Object, Repository.Devices.Last(d => string.Equals(d.DeviceIdentification.Id, deviceId, StringComparison.OrdinalIgnoreCase)));

        public void Rename(string objectName, string newName) => Objects.RenameObject(project.Handle, Find(objectName).ObjectGuid, newName);

        // The installed devices that plug into the named parent and that no catalogue factory hides.
        public IEnumerable<IDeviceDescription> ListCatalogue(string parentName)
        {
            var parent = (MetaObject)Find(parentName);
            var interfaces = (parent.Object as DeviceObject)?.Connectors.Cast<Connector>().Where(c => c.ConnectorRole == ConnectorRole.Parent).Select(c => c.Interface).ToList();
            var factories = ComponentManager.Singleton.Instances<IDeviceCatalogueFactory2>();
            return Repository.Devices.Where(d => d.Connectors.Cast<Connector>().Any(c => c.ConnectorRole == ConnectorRole.Child &&
                                                 interfaces?.Contains(c.Interface, StringComparer.OrdinalIgnoreCase) == true) && factories.All(f =>
            {
                f.Match(parent, d, Repository, out var hide, AddDeviceContext.Parent);
                return !hide;
            })).ToList();
        }

        public DeviceEditorView OpenEditor(string deviceName)
        {
            var editor = new DeviceEditorView(project.Handle, (DeviceObject)Find(deviceName).Object,
                                              ComponentManager.Singleton.Instances<IConnectorEditorFactory>(), ComponentManager.Singleton.Instances<IAppearancePageFactory2>());
            Engine.EditorManager.Open.Add(editor);
            return editor;
        }

        public void CloseEditor(DeviceEditorView editor)
        {
            editor.Close();
            Engine.EditorManager.Open.Remove(editor);
        }

        // Compiles every application of the project.
        public void Build()
        {
            // Only the BeforeCompile event is raised for each application, in tree order; no code
            // is checked or generated, unlike a build in the CODESYS IDE.
            foreach (var application in project.Tree(Guid.Empty).Where(m => m.Object is ApplicationObject).ToList())
                LanguageModel.RaiseBeforeCompile(application.ObjectGuid);
        }

        public void Login(string deviceName) => Online.Login(Find(deviceName).ObjectGuid);

        public void Logout(string deviceName) => Online.Logout(Find(deviceName).ObjectGuid);

        public bool IsConnected(string deviceName) => Online.GetOnlineDevice(Find(deviceName).ObjectGuid).IsConnected;

        public IMetaObject Find(string name) =>
            project.All.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new KeyNotFoundException($"No object {name}");

        private HostObject PasteTree(MetaObject source, Guid parent, int index)
        {
            var copy = ((HostObject)source.Object).Clone();
            if (!TryAdd(copy, parent, UniqueName(source.Name), index, (HostObject)source.Object)) return null;
            foreach (var child in project.Children(source.ObjectGuid).ToList())
                PasteTree(child, copy.MetaObject.ObjectGuid, -1);
            return copy;
        }

        private bool TryAdd(HostObject obj, Guid parent, string name, int index, HostObject pastedFrom) =>
            Done(Objects.Add(project, obj, parent, name, index, pastedFrom));

        // A cancelled change is reported to the user as the IDE does.
        private bool Done(Exception cancelReason)
        {
            if (cancelReason != null) MessageService.Error(cancelReason.Message);
            return cancelReason == null;
        }

        private string UniqueName(string name)
        {
            var baseName = Regex.Replace(name ?? "Device", "[^A-Za-z0-9_]+", "_");
            var unique = baseName;
            for (var i = 1; project.All.Any(m => string.Equals(m.Name, unique, StringComparison.OrdinalIgnoreCase)); i++) unique = $"{baseName}_{i}";
            return unique;
        }
    }
}
