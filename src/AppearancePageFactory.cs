/*
 * Takes part in how the host arranges device editor pages. For each page, ShowEditor answers 1000
 * when it makes a decision and -1 when it does not. It shows every page of a connector with module
 * type 55556 and hides IOMappingEditor on devices that have a connector of type 40000. SortPages
 * moves the first GeneralModularChildEditor page to the front, but only on devices with a 55556
 * connector.
 */
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink
{
    /// <summary>
    /// to suppress the ioMapping Editor.
    /// </summary>
    [TypeGuid("{DA59E85A-911D-4E68-B726-12FB48D9572F}")]
    public class AppearancePageFactory : IAppearancePageFactory2
    {
        public int ShowEditor(int nProjectHandle, System.Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            //Show the NodeConfig
            if (connector.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkModularDeviceChildModuleType)
            {
                bShowEditor = true;
                return 1000;
            }

            //Hide the IoMapping
            var obj = APEEnvironment.ObjectManager.GetObjectToRead(nProjectHandle, objectGuid);

            if (obj.Object is IDeviceObject deviceObject)
            {
                // Every connector on the device is checked, not only the one passed in, so a
                // single type 40000 connector hides the I/O mapping page for the whole device.
                var connectors = deviceObject.Connectors.Cast<IConnector>();
                if (connectors.Any(conn => conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkMasterModuleType))
                {
                    var identifier = (page as IEditorPageAppearance).PageIdentifier;
                    if (identifier == "IOMappingEditor")
                    {
                        bShowEditor = false;
                        return 1000;
                    }
                }
            }

            // Any case not handled above ends here with -1.
            bShowEditor = false;
            return -1;
        }

        /// <summary>
        /// that the powerlink dialog is the first page we see
        /// </summary>
        public int SortPages(int nProjectHandle, System.Guid objectGuid, List<_3S.CoDeSys.DeviceEditor.IEditorPage> pages, out List<_3S.CoDeSys.DeviceEditor.IEditorPage> sortedPages)
        {
            // sortedPages points to the caller's own list, so the Remove and Insert below change
            // that list in place.
            sortedPages = pages;
            var obj = APEEnvironment.ObjectManager.GetObjectToRead(nProjectHandle, objectGuid);

            if (!(obj?.Object is IDeviceObject deviceObject))
            {
                return -1;
            }

            var connectors = deviceObject.Connectors.Cast<IConnector>();

            // All also returns true for a device with no connectors, so such a device is left
            // unsorted.
            if (connectors.All(conn => conn.ModuleType != PowerlinkDeviceEditorFactory.PowerlinkModularDeviceChildModuleType))
            {
                return -1;
            }

            var page = pages.FirstOrDefault(_page => _page is GeneralModularChildEditor);

            if (page is null)
            {
                return -1;
            }

            sortedPages.Remove(page);
            // For example, [A, B, G] where G is the editor becomes [G, A, B]. The other pages keep
            // their order.
            sortedPages.Insert(0, page);
            return 1000;
        }
    }
}
