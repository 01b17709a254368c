/*
 * Loads the managing node's network settings from the object dictionary into the controls and
 * writes each user edit straight back, so Save has nothing to do. Reload stores the connector
 * editor and fills the controls while reloadInProgress is raised, so the change handlers skip
 * writing. It then captures the connector and device object guid and creates the online monitor
 * once. Each edit handler tries the matching ObjectDictionary setter and, when that returns false,
 * reads the stored value back into the control. Online monitor events show or hide the diagnostics
 * box and update the NMT state until the handle is destroyed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Common;
using _3S.CoDeSys.Controls;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DataObject;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.Properties;
using MelnoRio.Powerlink.OpenConfigurator;
using _3S.CoDeSys.Core.Objects;

namespace MelnoRio.Powerlink
{
    public partial class GeneralMasterEditorView : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Set only by Reload; until then it is null, and GetValuesFromObjectDictionary returns
        /// without touching the controls.
        /// </summary>
        private IConnectorEditor connectorEditor;
        /// <summary>
        /// True only while Reload fills the controls, because setting a control's value raises its
        /// change event; without this flag every loaded value would be written straight back to the
        /// dictionary.
        /// </summary>
        private bool reloadInProgress;
        /// <summary>
        /// Created once by InitialiseOnlineMonitor and set to null on handle destruction, so the
        /// next Reload builds and subscribes a fresh one.
        /// </summary>
        private OnlineMonitor onlineMonitor;
        /// <summary>
        /// The connector and objectId are captured in Reload and passed to SetupOnlineParameter
        /// whenever the system goes online.
        /// </summary>
        private IConnector connector;
        private Guid objectId;

        public GeneralMasterEditorView()
        {
            InitializeComponent();
            // Cleanup is tied to handle destruction so the monitor's events stop reaching a
            // control that no longer has a window.
            HandleDestroyed += GeneralMasterEditorHandleDestroyed;
        }

        #region IEditorPageAppearance Members

        public string PageName
        {
            get { return "General"; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "PowerlinkMasterEditor"; }
        }

        #endregion

        #region IEditorPage Members

        public void Reload(IConnectorEditor editor)
        {
            reloadInProgress = true;
            connectorEditor = editor;
            // Filling the controls happens before connector and objectId are captured, and the
            // flag is cleared before the online monitor can raise events.
            GetValuesFromObjectDictionary();
            reloadInProgress = false;

            if (connectorEditor?.ConnectorEditorFrame != null)
            {
                connector = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, false);
                objectId = connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            }

            // The monitor is created after connector and objectId are set, because
            // InitialiseOnlineMonitor may call OnlineMonitorSystemOnline at once and that uses
            // both.
            if (onlineMonitor == null)
                InitialiseOnlineMonitor();
        }

        public void Save()
        {
            //not implementing anything here as ObjectDictionary is being used to save this data.
        }

        #endregion

        private void InitialiseOnlineMonitor()
        {
            if (onlineMonitor == null)
            {
                onlineMonitor = new OnlineMonitor();
                // Removing each handler before adding it keeps a single subscription per event,
                // even if this code runs again on the same instance.
                onlineMonitor.SystemOnline -= OnlineMonitorSystemOnline;
                onlineMonitor.SystemOnline += OnlineMonitorSystemOnline;
                onlineMonitor.SystemOffline -= OnlineMonitorSystemOffline;
                onlineMonitor.SystemOffline += OnlineMonitorSystemOffline;
                onlineMonitor.ParameterChanged -= OnlineMonitorParameterChanged;
                onlineMonitor.ParameterChanged += OnlineMonitorParameterChanged;

                // A monitor that is already online raises no SystemOnline event, so the online
                // handler is called directly to show the box and fetch the state.
                if (onlineMonitor.Online)
                    OnlineMonitorSystemOnline(this, new EventArgs());

                ShowDiagnosticsGroupBox(onlineMonitor.Online);
            }
        }

        private void GeneralMasterEditorHandleDestroyed(object sender, EventArgs e)
        {
            if (onlineMonitor == null)
                return;

            onlineMonitor.SystemOnline -= OnlineMonitorSystemOnline;
            onlineMonitor.SystemOffline -= OnlineMonitorSystemOffline;
            onlineMonitor.ParameterChanged -= OnlineMonitorParameterChanged;
            onlineMonitor.DeregisterOnlineMonitoring();
            onlineMonitor = null;
        }

        private void OnlineMonitorParameterChanged(object sender, OnlineParameterChangedEventArgs e)
        {
            // Updates arriving after the system has gone offline are ignored, leaving the last
            // shown state in the hidden box.
            if (!onlineMonitor.Online)
                return;

            NmtStateTextBox.Text = e.ModuleStatus;
        }

        private void OnlineMonitorSystemOffline(object sender, EventArgs e)
        {
            //Hide Diagnostics Group Box
            ShowDiagnosticsGroupBox(false);
        }

        private void OnlineMonitorSystemOnline(object sender, EventArgs e)
        {
            ShowDiagnosticsGroupBox(true);
            onlineMonitor.SetupOnlineParameter(connector, objectId);
            GetNmtState();
        }

        /// <summary>
        /// Prefers the live value from the online monitor; an empty or null value falls back to the
        /// connector's host parameter, and a missing frame, connector, parameter set or parameter
        /// leaves the text unchanged.
        /// </summary>
        private void GetNmtState()
        {
            IParameter nmtStateParam;
            if (onlineMonitor != null && onlineMonitor.Online)
            {
                string value = onlineMonitor.GetOnlineVariableValue();
                if (!string.IsNullOrEmpty(value))
                {
                    NmtStateTextBox.Text = value;
                    return;
                }
            }

            if (connectorEditor?.ConnectorEditorFrame == null)
                return;

            nmtStateParam = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, false)?.HostParameterSet?.GetParameter(OnlineMonitor.NmtStateParameterId);

            if (nmtStateParam == null)
                return;

            NmtStateTextBox.Text = nmtStateParam.Value;
        }

        /// <summary>
        /// When shown, the diagnostics box is expanded and moved 6 pixels below whichever of the
        /// managing node and network boxes ends lower. With the designer layout that is max(149 +
        /// 141, 149 + 166) + 6 = 321.
        /// </summary>
        private void ShowDiagnosticsGroupBox(bool online)
        {
            if (!online)
            {
                DiagnosticsGroupBox.Visible = false;
                return;
            }

            DiagnosticsGroupBox.Visible = true;
            DiagnosticsGroupBox.Collapsed = false;
            int managingNodeY = ManagingNodeGroupBox.Location.Y + ManagingNodeGroupBox.Height;
            int networkY = NetworkGroupBox.Location.Y + NetworkGroupBox.Height;
            int y = Math.Max(managingNodeY, networkY) + 6;
            Point newLoc = new Point(DiagnosticsGroupBox.Location.X, y);
            DiagnosticsGroupBox.Location = newLoc;
        }

        private void UpdateNetworkSettings()
        {
            // A null adapter list is treated as not logged in: an error is shown and nothing is
            // written.
            var adapters = EditorViewModel.GetNetworkAdapters(connectorEditor);
            if (adapters == null)
            {
                APEEnvironment.MessageServiceWithKeys.Error("Device must be logged in before adapters can be retrieved", "Something...", null);
                return;
            }

            NetworkAdaptorSelector nas = new NetworkAdaptorSelector(adapters);
            if (nas.ShowDialog() == DialogResult.OK)
            {
                // A null network name after OK leaves both the text box and the dictionary
                // untouched.
                if (nas.NetworkName == null)
                    return;

                NetworkNameTextBox.Text = nas.NetworkName;

                // The adapter's dashed MAC address is turned into a "16#" prefixed digit string,
                // for example 00-11-22-33-44-55 becomes 16#001122334455.
                string address = nas.MacAddress.Replace("-", string.Empty).Insert(0, "16#");

                if (connectorEditor?.ConnectorEditorFrame == null)
                    return;

                // The name is shown before the frame is checked, so with no frame the text box
                // changes while the dictionary keeps the old address and name.
                IConnector connector = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, true);
                ObjectDictionary.SetNetworkAddress(connector, address);
                ObjectDictionary.SetNetworkName(connector, nas.NetworkName);
            }
        }

        private void BrowseButtonClick(object sender, EventArgs e)
        {
            UpdateNetworkSettings();
        }

        private void SlotTimeoutNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Same set-then-refresh pattern as CycleTimeNumericUpDownValueChanged. The designer
            // maximum of 1000000000 still fits in an int cast.
            if (reloadInProgress)
                return;

            //If we can set it bail out now
            if (ObjectDictionary.SetSlotTimeout(connectorEditor, (int)SlotTimeoutNumericUpDown.Value))
                return;

            //Otherwise refresh the dialog
            int value = ObjectDictionary.GetAsyncSlotTimeout(connectorEditor);
            if (value >= 0)
                SlotTimeoutNumericUpDown.Value = value;
        }

        /// <summary>
        /// Each numeric getter signals failure with a negative result, in which case the control
        /// keeps its designer default. An empty gateway string is likewise skipped.
        /// </summary>
        private void GetValuesFromObjectDictionary()
        {
            if (connectorEditor == null)
                return;

            int value = ObjectDictionary.GetAsyncSlotTimeout(connectorEditor);
            if (value >= 0)
                SlotTimeoutNumericUpDown.Value = value;

            value = ObjectDictionary.GetCycleTime(connectorEditor);
            if (value >= 0)
                CycleTimeNumericUpDown.Value = value;

            value = ObjectDictionary.GetAsyncMtu(connectorEditor);
            if (value >= 0)
                AsyncMtuNumericUpDown.Value = value;

            value = ObjectDictionary.GetPrescaler(connectorEditor);
            if (value >= 0)
                PreScalerNumericUpDown.Value = value;

            string dgw = ObjectDictionary.GetDefaultGateway(connectorEditor);
            if (!string.IsNullOrEmpty(dgw))
                DefaultGatewayIpAddress.Text = dgw;

            // The dictionary holds the tolerance 1000 times larger than the control shows, so a
            // stored 100000 appears as 100.
            value = ObjectDictionary.GetLossOfSocTolerance(connectorEditor);
            if (value >= 0)
                LossOfSocToleranceNumericUpDown.Value = value/1000;

            TransmitPresCheckBox.Checked = ObjectDictionary.GetTransmitsPRes(connectorEditor);
            // The checkbox is editable only when the dictionary reports the entry as writable; it
            // starts disabled in the designer.
            TransmitPresCheckBox.Enabled = !ObjectDictionary.TransmitPResIsReadOnly(connectorEditor);

            string address = ObjectDictionary.GetNetworkAddress(connectorEditor);
            if (!string.IsNullOrEmpty(address))
            {
                address = address.Remove(0, 3);
                for (int i = address.Length - 2; i > 0; i -= 2)
                    address = address.Insert(i, "-");
            }
            string networkName = ObjectDictionary.GetNetworkName(connectorEditor);
            if (!string.IsNullOrEmpty(networkName))
                NetworkNameTextBox.Text = networkName;
        }

        /// <summary>
        /// A successful set leaves the control as typed. Otherwise the stored value is read back,
        /// and assigning it raises ValueChanged again only if it differs, which sends that stored
        /// value through SetCycleTime once more.
        /// </summary>
        private void CycleTimeNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (reloadInProgress)
                return;

            //If we can set it bail out now
            if (ObjectDictionary.SetCycleTime(connectorEditor, (int)CycleTimeNumericUpDown.Value))
                return;

            //Otherwise refresh the dialog
            int value = ObjectDictionary.GetCycleTime(connectorEditor);
            if (value >= 0)
                CycleTimeNumericUpDown.Value = value;
        }

        /// <summary>
        /// Same set-then-refresh pattern as CycleTimeNumericUpDownValueChanged, applied to the
        /// async MTU entry.
        /// </summary>
        private void AsyncMtuNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (reloadInProgress)
                return;

            //If we can set it bail out now
            if (ObjectDictionary.SetAsyncMtu(connectorEditor, (int)AsyncMtuNumericUpDown.Value))
                return;

            //Otherwise refresh the dialog
            int value = ObjectDictionary.GetAsyncMtu(connectorEditor);
            if (value >= 0)
                AsyncMtuNumericUpDown.Value = value;
        }

        /// <summary>
        /// Same set-then-refresh pattern as CycleTimeNumericUpDownValueChanged, applied to the
        /// prescaler entry.
        /// </summary>
        private void PreScalerNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (reloadInProgress)
                return;

            //If we can set it bail out now
            if (ObjectDictionary.SetPrescaler(connectorEditor, (int)PreScalerNumericUpDown.Value))
                return;

            //Otherwise refresh the dialog
            int value = ObjectDictionary.GetPrescaler(connectorEditor);
            if (value >= 0)
                PreScalerNumericUpDown.Value = value;
        }

        private void DefaultGatewayIpAddressFieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            if (reloadInProgress)
                return;

            string value = DefaultGatewayIpAddress.Text;

            // A rejected address puts the stored gateway text back into the control.
            if (!ObjectDictionary.SetDefaultGateway(connectorEditor, value))
                DefaultGatewayIpAddress.Text = ObjectDictionary.GetDefaultGateway(connectorEditor);
        }

        private void LossOfSocToleranceNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (reloadInProgress)
                return;

            //If we can set it bail out now
            try
            {
                // The cast happens before the multiplication, so the designer maximum of 1000000
                // gives 1000000000, which is still within int range.
                if (ObjectDictionary.SetLossOfSocTolerance(connectorEditor, (int)LossOfSocToleranceNumericUpDown.Value*1000))
                    return;
            }
            catch (OpenConfiguratorCoreException oce)
            {
                // A core exception is reported and then handled like a rejected value, so the
                // control falls through to being reset from the dictionary.
                APEEnvironment.MessageServiceWithKeys.Error(oce.Message, null, new object[]{"General Master Editor", "Set Loss of SOC Tolerance"});
            }

            //Otherwise refresh the dialog
            int value = ObjectDictionary.GetLossOfSocTolerance(connectorEditor);
            if (value >= 0)
                LossOfSocToleranceNumericUpDown.Value = value/1000;
        }

        private void TransmitPresCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (reloadInProgress)
                return;

            // A core exception from the setter is only reported. Unlike the numeric handlers,
            // nothing is read back into the checkbox here.
            try
            {
                ObjectDictionary.SetTransmitsPRes(connectorEditor, TransmitPresCheckBox.Checked);
            }
            catch (OpenConfiguratorCoreException oce)
            {
                APEEnvironment.MessageServiceWithKeys.Error(oce.Message, string.Empty, new object[] { "General Master Editor", "TransmitsPres" });
            }
        }

        private void GeneralMasterEditorViewLoad(object sender, EventArgs e)
        {
        }
    }
}
