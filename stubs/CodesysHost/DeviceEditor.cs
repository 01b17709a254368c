// Stand-in for the CODESYS host API: device editor extension points.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.DeviceEditor
{
    /// <summary>
    /// Declares only the editor extension interfaces and a parameter filter delegate that takes a
    /// parameter id and returns a bool.
    /// </summary>
    public delegate bool HideParameterDelegate(long parameterId);

    public interface IEditorPage
    {
        string PageName { get; }
        Icon Icon { get; }
        Control Control { get; }
    }

    public interface IEditorPageAppearance : IEditorPage
    {
        string PageIdentifier { get; }
    }

    public interface IConnectorEditorFrame
    {
        IDeviceObject GetAssociatedDeviceObject(bool bToModify);
        IConnector GetConnector(int nConnectorId, bool bToModify);
    }

    public interface IBaseDeviceEditor
    {
        bool HideGenericEditor { get; }
        IEditorPage[] Pages { get; }
    }

    public interface IConnectorEditor : IBaseDeviceEditor
    {
        int ConnectorId { get; set; }
        IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        void Reload();
        void Save(bool bCommit);
        HideParameterDelegate GetParameterFilter();
    }

    public interface IConnectorEditorFactory
    {
        int GetMatch(IDeviceObject deviceObject, IConnector connector);
        IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);
    }

    public interface IAppearancePageFactory2
    {
        int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor);
        int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages);
    }
}
