// Stand-in for the CODESYS host: the device editor window, its connector editor frames and the host's own pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Opens a device editor from a device's connectors. Each connector gets an editor from the
    /// factory with the highest non-negative match, or none if no factory matches. The host's
    /// Parameters page is added unless some editor hides the generic editor, and the I/O Mapping
    /// page is always added. Appearance factories then hide pages by their highest-priority answer
    /// and may reorder them. Close saves every editor and disposes all pages, hidden ones too.
    /// </summary>
    internal class ConnectorEditorFrame : IConnectorEditorFrame
    {
        private readonly DeviceObject device;

        internal ConnectorEditorFrame(DeviceObject device) { this.device = device; }

        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => device;
        public IConnector GetConnector(int nConnectorId, bool bToModify) => device.Connectors.Cast<Connector>().FirstOrDefault(c => c.ConnectorId == nConnectorId);
    }

    // The host's generic pages of a device editor, shown unless the plug-in hides them.
    internal class HostPage : UserControl, IEditorPageAppearance
    {
        internal HostPage(string pageName, string pageIdentifier)
        {
            PageName = pageName;
            PageIdentifier = pageIdentifier;
            Controls.Add(new Label { Text = pageName, Dock = DockStyle.Top });
        }

        public string PageName { get; }
        public string PageIdentifier { get; }
        public Icon Icon => null;
        public Control Control => this;
    }

    // An open device editor: one connector editor per connector that an editor factory takes.
    public class DeviceEditorView : IEditor
    {
        private readonly List<IConnectorEditor> editors = new List<IConnectorEditor>();
        private readonly List<IEditorPage> allPages;

        internal DeviceEditorView(int projectHandle, DeviceObject device, IEnumerable<IConnectorEditorFactory> factories, IEnumerable<IAppearancePageFactory2> appearance)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = device.MetaObject.ObjectGuid;
            var frame = new ConnectorEditorFrame(device);
            var pages = new List<KeyValuePair<IConnector, IEditorPage>>();
            foreach (Connector connector in device.Connectors)
            {
                var factory = factories.OrderByDescending(f => f.GetMatch(device, connector)).FirstOrDefault(f => f.GetMatch(device, connector) >= 0);
                var editor = factory?.Create(device, connector, null);
                if (editor == null) continue;
                editor.ConnectorId = connector.ConnectorId;
                editor.ConnectorEditorFrame = frame;
                editor.Reload();
                editors.Add(editor);
                pages.AddRange(editor.Pages.Select(p => new KeyValuePair<IConnector, IEditorPage>(connector, p)));
            }
            if (editors.All(e => !e.HideGenericEditor))
                pages.Add(new KeyValuePair<IConnector, IEditorPage>(device.Connectors.FirstOrDefault(), new HostPage("Parameters", "GenericParameterEditor")));
            pages.Add(new KeyValuePair<IConnector, IEditorPage>(device.Connectors.FirstOrDefault(), new HostPage("I/O Mapping", "IOMappingEditor")));

            allPages = pages.Select(p => p.Value).ToList();
            Pages = pages.Where(p => Show(appearance, p.Key, p.Value)).Select(p => p.Value).ToList();
            foreach (var factory in appearance)
                if (factory.SortPages(projectHandle, ObjectGuid, Pages, out var sorted) >= 0) Pages = sorted;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public List<IEditorPage> Pages { get; private set; }

        // The answer with the highest priority decides; without one the page is shown.
        private bool Show(IEnumerable<IAppearancePageFactory2> appearance, IConnector connector, IEditorPage page)
        {
            var show = true;
            var best = -1;
            foreach (var factory in appearance)
            {
                var priority = factory.ShowEditor(ProjectHandle, ObjectGuid, connector, page, out var showPage);
                if (priority > best)
                {
                    best = priority;
                    show = showPage;
                }
            }
            return show;
        }

        public void Reload() => editors.ForEach(e => e.Reload());

        // Closing saves every connector editor and disposes the pages.
        internal void Close()
        {
            editors.ForEach(e => e.Save(true));
            allPages.ForEach(p => p.Control.Dispose());
        }
    }
}
