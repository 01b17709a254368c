/*
 * Supplies the connector editor for a modular child device: it hides the generic editor and shows
 * a single general page. That page is created lazily by Pages or Reload and is given this editor.
 * Save forwards to the page only after it exists, and no parameter filter is returned.
 */
using _3S.CoDeSys.DeviceEditor;

namespace MelnoRio.Powerlink {
    //The device editor used in modular childs

    public class PowerlinkModularChildDeviceEditor : IConnectorEditor {
        public bool HideGenericEditor {
            get { return true; }
        }

        public IEditorPage[] Pages {
            get {
                // Pages and Reload share this lazy creation, so whichever is called first creates
                // the page.
                if (generalPage == null) {
                    generalPage = new GeneralModularChildEditor();
                    generalPage.SetEditor(this);
                }
                // A new array is returned on each call, but it always holds the same page.
                return new IEditorPage[] { generalPage };
            }
        }

        private GeneralModularChildEditor generalPage;
        private int _nConnectorId;

        public int ConnectorId {
            get {
                return _nConnectorId;
            }
            set {
                _nConnectorId = value;
            }
        }

        public IConnectorEditorFrame ConnectorEditorFrame {
            get {
                return _frame;
            }
            set {
                _frame = value;
            }
        }

        private IConnectorEditorFrame _frame = null;

        public void Reload() {
            if (generalPage == null) {
                generalPage = new GeneralModularChildEditor();
                generalPage.SetEditor(this);
            }
            generalPage.Reload();
        }

        /// <summary>
        /// Before Pages or Reload has run there is no page, so Save does nothing.
        /// </summary>
        public void Save(bool bCommit) {
            if (generalPage != null) {
                generalPage.Save(bCommit);
            }
        }

        /// <summary>
        /// A null filter applies no parameter hiding.
        /// </summary>
        public HideParameterDelegate GetParameterFilter() {
            return null;
        }
    }
}
