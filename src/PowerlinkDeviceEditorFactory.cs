/*
 * Picks and builds the connector editor for a POWERLINK device from the connector's module type.
 * The factory accepts master, slave and modular-child connectors and creates a matching editor for
 * each. The master and slave editors create their pages on first use and keep them for later
 * calls, whether that first use is the Pages property or Reload. The slave editor looks at the
 * device's other connectors to decide whether to show a PDO page.
 */
using System.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink
{
	[TypeGuid("{345079C0-2E64-4DFB-886F-3109A75E5EA8}")]
	public class PowerlinkDeviceEditorFactory : IConnectorEditorFactory
	{
		public const int PowerlinkMasterModuleType = 40000;
		public const int PowerlinkSlaveModuleType = 55555;
		public const int PowerlinkModularDeviceChildModuleType = 55556;
		public const int PowerlinkModularDeviceHeadModuleType = 55557;
		private const string PowerlinkName = "POWERLINK";


		/// <summary>
		/// Returns 1000 for the master (40000), slave (55555) and modular-child (55556) types and
		/// -1 for any other type, including the modular-head type 55557.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
            if (connector.ModuleType == PowerlinkMasterModuleType || connector.ModuleType == PowerlinkSlaveModuleType ||
                connector.ModuleType == PowerlinkModularDeviceChildModuleType)
            {
                return 1000;
            }
            else
            {
                return -1;
            }
		}

		public IConnectorEditor Create (IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
            // Covers the same three types that GetMatch accepts; any other type yields null.
            switch (connector.ModuleType)
            {
                case PowerlinkMasterModuleType:
                    return new PowerlinkMasterDeviceEditor();
                case PowerlinkSlaveModuleType:
                    return new PowerlinkSlaveDeviceEditor(false);
                case PowerlinkModularDeviceChildModuleType:
                    return new PowerlinkModularChildDeviceEditor();
                default:
                    return null;
            }
		}

	}
    

    public class PowerlinkMasterDeviceEditor : IConnectorEditor
    {
        #region IBaseDeviceEditor Members
        private GeneralMasterEditorView generalPage;

        public bool HideGenericEditor
        {
            get  { return true; }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // The page is built once and the same instance is returned on every later call,
                // but each call wraps it in a new array.
                if (generalPage == null)
                {
                    generalPage = new GeneralMasterEditorView();
                }
                return new IEditorPage[] { generalPage };
            }
        }
        #endregion

        #region IConnectorEditor Members

        public int ConnectorId { get; set;}

        public IConnectorEditorFrame ConnectorEditorFrame { get; set;}
        #endregion

        public HideParameterDelegate GetParameterFilter ()
        {
            return null;
        }

        public void Reload ()
        {
            if (generalPage == null)
            {
                generalPage = new GeneralMasterEditorView();
            }
            // Builds the page if Pages was never read, then hands this editor to the page so it
            // can reload.
            generalPage.Reload(this);
        }

        public void Save (bool bCommit)
        {
            // Nothing is saved unless Pages or Reload has created the page.
            if (generalPage != null)
            {
                generalPage.Save();
            }
        }
    }

    public class PowerlinkSlaveDeviceEditor : IConnectorEditor
    {
        #region IBaseDeviceEditor Members
        private GeneralSlaveEditor generalEditor;
        private SlavePdoEditorView pdoEditor;
        private SlaveSdoEditorView sdoEditor;

        public PowerlinkSlaveDeviceEditor (bool newlyAdded)
        {
        }

        public bool HideGenericEditor
        {
            get  { return true; }
        }

        public IEditorPage[] Pages
        {
            get
            {
                if (generalEditor == null)
                {
                    generalEditor = new GeneralSlaveEditor();
                }
                // Devices that also carry a modular-head connector get no PDO page. Because the
                // field stays null for them, the head check runs again on every access.
                if (pdoEditor == null && (DeviceIsModularHead() == false))
                {
                    pdoEditor = new SlavePdoEditorView(this);
                }
                if (sdoEditor == null)
                {
                    sdoEditor = new SlaveSdoEditorView(this);
                }
                
                // The page order is general, PDO, SDO, or general, SDO when the PDO page is left
                // out.
                if (pdoEditor != null)
                {
                    return new IEditorPage[] { generalEditor, pdoEditor, sdoEditor };
                }
                else
                {
                    return new IEditorPage[] { generalEditor, sdoEditor };
                }
            }
        }
        #endregion

        #region IConnectorEditor Members

        public int ConnectorId { get; set;}

        public IConnectorEditorFrame ConnectorEditorFrame { get; set;}
        #endregion

        public void Reload ()
        {
            if (generalEditor == null)
            {
                generalEditor = new GeneralSlaveEditor();
            }
            // Uses the same conditions as Pages, so either call made first creates the same set of
            // pages. Only the general editor is reloaded.
            if (pdoEditor == null && (DeviceIsModularHead() == false))
            {
                pdoEditor = new SlavePdoEditorView(this);
            }
            if (sdoEditor == null)
            {
                sdoEditor = new SlaveSdoEditorView(this);
            }
            generalEditor.Reload(this);
        }

        public void Save (bool bCommit)
        {
      
        }

        public HideParameterDelegate GetParameterFilter ()
        {
            return null;
        }

        private bool DeviceIsModularHead()
        {
            // ConnectorEditorFrame must be set before Pages or Reload is used. For example, a
            // device with connectors 55555 and 55557 counts as a head, because Any finds the 55557
            // connector.
            var module = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            return module.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == PowerlinkDeviceEditorFactory.PowerlinkModularDeviceHeadModuleType);
        }
    }
}
