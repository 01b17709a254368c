/*
 * Implements the "General" editor page for one slave node: it loads the node's stored settings
 * into the controls and writes each change back through ObjectDictionary. Reload fills the
 * controls while reloadInProgress is set, so the change handlers skip the values it assigns. Each
 * handler sets editingParameter while it writes, and Reload returns early while that flag is set.
 * Reload also caches the connector and device object guid and then creates an OnlineMonitor, which
 * needs both. When the system is online the monitor shows the diagnostics box and feeds the NMT
 * state text; HandleDestroyed detaches it.
 */
namespace MelnoRio.Powerlink
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using _3S.CoDeSys;
    using _3S.CoDeSys.Controls;
    using _3S.CoDeSys.DeviceEditor;
    using _3S.CoDeSys.DeviceObject;

    using MelnoRio.Powerlink.ControlsAndDialogs;
    using MelnoRio.Powerlink.OpenConfigurator;
    using MelnoRio.Powerlink.Properties;

    /// <summary>
    /// The General slave editor.
    /// </summary>
    public partial class GeneralSlaveEditor : UserControl, IEditorPage
    {
        /// <summary>
        /// The connector editor.
        /// </summary>
        private IConnectorEditor connectorEditor;

        /// <summary>
        /// Saves the state of reloading.
        /// </summary>
        private bool reloadInProgress;

        /// <summary>
        /// Saves the state of editing the parameter.
        /// </summary>
        private bool editingParameter;

        /// <summary>
        /// Created once by the first Reload and set back to null when the handle is destroyed, so
        /// the next Reload builds a fresh monitor with fresh subscriptions.
        /// </summary>
        private OnlineMonitor onlineMonitor;

        /// <summary>
        /// Connector cached by Reload and replaced by the option checkbox handlers; it is the one
        /// handed to the online monitor when the system goes online.
        /// </summary>
        private IConnector connector;

        /// <summary>
        /// Guid of the associated device object, cached by Reload and passed with the connector to
        /// the online monitor setup.
        /// </summary>
        private Guid objectId;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralSlaveEditor"/> class.
        /// </summary>
        public GeneralSlaveEditor()
        {
            this.InitializeComponent();

            // Selects "Normal" so the combo box has a valid index until Reload reads the stored
            // node type.
            this.NodeTypeComboBox.SelectedIndex = 0;
            this.editingParameter = false;

            // Detaching the monitor on handle destruction keeps its events from reaching a control
            // that no longer has a window.
            this.HandleDestroyed += this.GeneralSlaveEditorHandleDestroyed;
        }

        /// <summary>
        /// Gets the page name.
        /// </summary>
        public string PageName
        {
            get
            {
                return "General";
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <returns>
        /// The <see cref="Icon"/>.
        /// </returns>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the editor as a control.
        /// </summary>
        /// <returns>
        /// The <see cref="Control"/>.
        /// </returns>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reloads editor contents.
        /// </summary>
        /// <param name="editor">
        /// The editor.
        /// </param>
        public void Reload(IConnectorEditor editor)
        {
            // While a handler is writing a parameter, the stored values may be mid-change, so the
            // controls are left as they are.
            if (this.editingParameter)
            {
                return;
            }

            this.reloadInProgress = true;
            this.connectorEditor = editor;

            // A stored id of zero or less leaves the control at its current value, which is the
            // designer default of 15 on first load.
            var nodeId = ObjectDictionary.GetSlaveNodeId(editor);
            if (nodeId > 0)
            {
                this.NodeIdNumericUpDown.Value = nodeId;
            }

            // The limits must be set before the value, because assigning a value outside Minimum
            // or Maximum would be rejected.
            this.SetPollResponseTimeoutLimits();
            // The stored timeout is 1000 times the value shown in µs; for example, a stored value
            // of 3,000,000 shows as 3000.
            var presTimeout = ObjectDictionary.GetPResTimeout(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false)) / 1000;
            if (presTimeout > 0)
            {
                // Values above the control's maximum are shown as the maximum instead, so an
                // oversized stored timeout still loads.
                this.TimeoutNumericUpDown.Value = presTimeout <= this.TimeoutNumericUpDown.Maximum ? presTimeout : this.TimeoutNumericUpDown.Maximum;
            }

            this.GetNodeType();

            this.GetResetInOperational();

            this.GetAutostartNode();

            this.GetOptionalNode();

            // The page always works on connector 0; the connector and guid cached below are what
            // InitialiseOnlineMonitor and the online handler later rely on.
            this.connectorEditor.ConnectorId  = 0;
            if (this.connectorEditor?.ConnectorEditorFrame != null)
            {
                this.connector = this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, false);
                this.objectId = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
            }

            // The monitor is created only after the connector and guid are cached, because an
            // already-online system triggers the online handler straight away.
            if (this.onlineMonitor == null)
            {
                this.InitialiseOnlineMonitor();
            }

            this.reloadInProgress = false;
        }

        private void GeneralSlaveEditorHandleDestroyed(object sender, EventArgs e)
        {
            if (this.onlineMonitor == null)
            {
                return;
            }

            this.onlineMonitor.SystemOnline -= this.OnlineMonitorSystemOnline;
            this.onlineMonitor.SystemOffline -= this.OnlineMonitorSystemOffline;
            this.onlineMonitor.ParameterChanged -= this.OnlineMonitorParameterChanged;
            this.onlineMonitor.DeregisterOnlineMonitoring();
            this.onlineMonitor = null;
        }

        /// <summary>
        /// The node id numeric up down value changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void NodeIdNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            // Wraps the id around the range 1 to 239 using the last button pressed: up from 239
            // gives 240, which becomes 1, and down from 1 gives 0, which becomes 239. Assigning
            // Value raises ValueChanged again, so the handler runs once more with the corrected
            // id.
            if (this.NodeIdNumericUpDown.Value <= 0 || this.NodeIdNumericUpDown.Value >= 240)
            {
                this.NodeIdNumericUpDown.Value = this.NodeIdNumericUpDown.LastButtonClicked == DeterministicNumericUpDown.ButtonType.DownButton ? 239 : 1;
            }

            this.editingParameter = true;

            // Ids already recorded for nodes of the connector's device object; a clash moves the
            // control to the next free id instead of writing.
            var listOfIds = ObjectDictionary.GetListOfNodeIds(this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, false).GetDeviceObject()).ToList();
            if (listOfIds.Contains((int) this.NodeIdNumericUpDown.Value))
            {
                this.NodeIdNumericUpDown.Value = this.DetermineValue(listOfIds);
            }
            else
            {
                // If the write is refused, the control returns to the stored id.
                if (!ObjectDictionary.SetNodeId(this.connectorEditor, (int) this.NodeIdNumericUpDown.Value))
                {
                    this.NodeIdNumericUpDown.Value = ObjectDictionary.GetSlaveNodeId(this.connectorEditor);
                }
            }

            this.editingParameter = false;
        }

        /// <summary>
        /// Walks from the current id in the direction of the last button press, wrapping between 1
        /// and 239, until it finds an id not in the list. For example, with 15 and 16 taken and Up
        /// pressed on 15, it returns 17; with 1 taken and Down pressed on 1, it returns 239.
        /// </summary>
        private decimal DetermineValue(ICollection<int> listOfIds)
        {
            var value = this.NodeIdNumericUpDown.Value;
            if (this.NodeIdNumericUpDown.LastButtonClicked == DeterministicNumericUpDown.ButtonType.DownButton)
            {
                while (listOfIds.Contains((int) value))
                {
                    value--;
                    if (value <= 0)
                    {
                        value = 239;
                    }
                }

                return value;
            }

            while (listOfIds.Contains((int) value))
            {
                value++;
                if (value >= 240)
                {
                    value = 1;
                }
            }

            return value;
        }

        /// <summary>
        /// The time out numeric up down value changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void TimeoutNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            this.editingParameter = true;

            // The shown µs value is multiplied by 1000 for storage, so 2000 is written as
            // 2,000,000; on failure the control is refilled from the stored value.
            if (!ObjectDictionary.SetPResTimeout(this.connectorEditor, (uint)this.NodeIdNumericUpDown.Value, (uint)this.TimeoutNumericUpDown.Value * 1000))
            {
                var obj = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                this.TimeoutNumericUpDown.Value = ObjectDictionary.GetPResTimeout(obj) / 1000;
            }

            this.editingParameter = false;
        }

        /// <summary>
        /// Gets the node type.
        /// </summary>
        private void GetNodeType()
        {
            if (this.connectorEditor == null)
            {
                return;
            }

            var nodeType = ObjectDictionary.GetNodeTypeIndex(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            // The stored node type index starts at 1 while the combo box starts at 0, so a stored
            // 1 selects "Normal", 2 "Chained" and 3 "Async-only".
            this.NodeTypeComboBox.SelectedIndex = nodeType - 1;
        }

        /// <summary>
        /// Sets the poll response timeout limits.
        /// </summary>
        private void SetPollResponseTimeoutLimits()
        {
            if (this.connectorEditor == null)
            {
                return;
            }

            // Changing Minimum or Maximum can clamp Value and raise ValueChanged, so the flag is
            // held for the duration.
            this.editingParameter = true;

            var lowerLimit = ObjectDictionary.GetPResTimeoutLowerLimit(this.connectorEditor);
            var upperLimit = ObjectDictionary.GetPResTimeoutUpperLimit(this.connectorEditor);

            // The lower limit is stored in the same scaled form as the timeout, so it is divided
            // by 1000 to match the µs shown in the control.
            this.TimeoutNumericUpDown.Minimum = lowerLimit / 1000;
            this.TimeoutNumericUpDown.Maximum = upperLimit;

            this.editingParameter = false;
        }

        /// <summary>
        /// Changes the node type after a selection in the node type combo box.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void NodeTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            var nodeType = this.NodeTypeComboBox.SelectedIndex;

            // Chained mode is refused when the device's imported CN feature data gives
            // DLLCNPResChaining a default of "False". The combo box then goes back to the stored
            // type without writing, and that revert raises SelectedIndexChanged again with the
            // stored index.
            if (nodeType == 1)
            {
                var ocInterface = OpenConfiguratorInterface.Instance;
                var device = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                var data = ocInterface.GetFileImporter(device.MetaObject.ObjectGuid).wrapper.GetCNFeaturesParamData();
                var chaining = data.FirstOrDefault(feature => feature.ParamName == "DLLCNPResChaining");
                if (chaining != null && chaining.DefaultValue == "False")
                {
                    var comboBox = (ComboBox)sender;
                    comboBox.SelectedItem = comboBox.Items[ObjectDictionary.GetNodeTypeIndex(device) - 1];
                    return;
                }
            }

            this.editingParameter = true;

            // Node ids are kept between 1 and 239 by the id handler, so the byte cast does not
            // truncate them.
            var nodeId = (byte)this.NodeIdNumericUpDown.Value;

            try
            {
                switch (nodeType)
                {
                    case 0:
                        ObjectDictionary.SetNormalNode(this.connectorEditor, nodeId);
                        break;
                    case 1:
                        ObjectDictionary.SetChainedNode(this.connectorEditor, nodeId);
                        break;
                    case 2:
                        ObjectDictionary.SetAsyncOnlyNode(this.connectorEditor, nodeId);
                        break;
                }
            }
            catch (OpenConfiguratorCoreException exc)
            {
                // Configurator errors are reported to the user instead of propagating, so the
                // editing flag below is still cleared.
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Slave Error", "Changing Node Type");
            }

            this.editingParameter = false;
        }

        /// <summary>
        /// The reset in operational check box checked changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void ResetInOperationalCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            this.editingParameter = true;

            // Re-fetching here replaces the cached connector, so a later online transition sets up
            // monitoring with this instance.
            this.connector = this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, true);

            try
            {
                var nodeId = (byte)this.NodeIdNumericUpDown.Value;
                ObjectDictionary.SetResetInOperationalNode(this.connector, nodeId, this.ResetInOperationalCheckBox.Checked);
            }
            catch (OpenConfiguratorCoreException exc)
            {
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Slave Editor", "Reset In Operational");
            }

            this.editingParameter = false;
        }

        /// <summary>
        /// Gets the reset in operational.
        /// </summary>
        private void GetResetInOperational()
        {
            if (this.connectorEditor == null)
            {
                return;
            }

            // The stored flag is read from the associated device object rather than the connector,
            // matching the other getters used by Reload.
            this.ResetInOperationalCheckBox.Checked = ObjectDictionary.GetResetInOperationalNode(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
        }

        /// <summary>
        /// Gets the Autostart.
        /// </summary>
        private void GetAutostartNode()
        {
            if (this.connectorEditor == null)
            {
                return;
            }

            this.AutostartNodeCheckBox.Checked = ObjectDictionary.GetAutostartNode(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));

        }

        /// <summary>
        /// The Autostart Node checkbox changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameters.
        /// </param>
        private void AutostartNodeCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            this.editingParameter = true;

            // The connector is refreshed here as in the other option handlers, although the write
            // below goes through the connector editor.
            this.connector = this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, true);

            try
            {
                var nodeId = (byte)this.NodeIdNumericUpDown.Value;
                ObjectDictionary.SetAutostartNode(this.connectorEditor, nodeId, this.AutostartNodeCheckBox.Checked);
            }
            catch (OpenConfiguratorCoreException exc)
            {
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Slave Editor", "Autostart Node");
            }

            this.editingParameter = false;
        }

        private void GetOptionalNode()
        {
            if (this.connectorEditor == null)
            {
                return;
            }

            this.OptionalSlaveCheckBox.Checked = ObjectDictionary.GetOptionalNode(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
        }

        private void OptionalSlaveCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            this.editingParameter = true;

            this.connector = this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, true);

            try
            {
                var nodeId = (byte)this.NodeIdNumericUpDown.Value;
                // The write uses the node id currently shown, so a pending id change that failed
                // would make this target the restored stored id.
                ObjectDictionary.SetOptionalNode(this.connector, nodeId, this.OptionalSlaveCheckBox.Checked);
            }
            catch (OpenConfiguratorCoreException exc)
            {
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Slave Editor", "Optional");
            }

            this.editingParameter = false;
        }

        /// <summary>
        /// Initialises the online monitor.
        /// </summary>
        private void InitialiseOnlineMonitor()
        {

            // Removing each handler before adding it guarantees a single subscription per event,
            // even if this code runs more than once for a monitor.
            if (this.onlineMonitor == null)
            {
                this.onlineMonitor = new OnlineMonitor();

                this.onlineMonitor.SystemOnline -= this.OnlineMonitorSystemOnline;
                this.onlineMonitor.SystemOnline += this.OnlineMonitorSystemOnline;

                this.onlineMonitor.SystemOffline -= this.OnlineMonitorSystemOffline;
                this.onlineMonitor.SystemOffline += this.OnlineMonitorSystemOffline;

                this.onlineMonitor.ParameterChanged -= this.OnlineMonitorParameterChanged;
                this.onlineMonitor.ParameterChanged += this.OnlineMonitorParameterChanged;

                // An already-online system raises no SystemOnline event for this new monitor, so
                // the online handler is called directly to set up the NMT state.
                if (this.onlineMonitor.Online)
                {
                    this.OnlineMonitorSystemOnline(this, EventArgs.Empty);
                }

                this.ShowDiagnosticsGroupBox(this.onlineMonitor.Online);
            }
        }

        private void OnlineMonitorParameterChanged(object sender, OnlineParameterChangedEventArgs e)
        {
            // Updates that arrive while offline are dropped, so the text box keeps its last value
            // and the diagnostics box stays hidden.
            if (!this.onlineMonitor.Online)
            {
                return;
            }

            this.NmtStateTextBox.Text = e.ModuleStatus;
        }

        private void OnlineMonitorSystemOffline(object sender, EventArgs e)
        {
            this.ShowDiagnosticsGroupBox(false);
        }

        private void OnlineMonitorSystemOnline(object sender, EventArgs e)
        {
            this.ShowDiagnosticsGroupBox(true);
            // The online parameter must be set up with the cached connector and guid before
            // GetNmtState, which reads the monitored variable.
            this.onlineMonitor.SetupOnlineParameter(this.connector, this.objectId);
            this.GetNmtState();
        }

        /// <summary>
        /// Uses the live online value when one is available. If the system is offline or the value
        /// is empty, it falls back to the value of host parameter 0x08000006 on the current
        /// connector, and leaves the text unchanged when that parameter is missing.
        /// </summary>
        private void GetNmtState()
        {
            if (this.onlineMonitor != null && this.onlineMonitor.Online)
            {
                var value = this.onlineMonitor.GetOnlineVariableValue();
                if (!string.IsNullOrEmpty(value))
                {
                    this.NmtStateTextBox.Text = value;
                    return;
                }
            }

            if (this.connectorEditor?.ConnectorEditorFrame == null)
            {
                return;
            }

            var parameterSet = this.connectorEditor.ConnectorEditorFrame.GetConnector(this.connectorEditor.ConnectorId, false)?.HostParameterSet;
            var parameter = parameterSet?.GetParameter(OnlineMonitor.NmtStateParameterId);
            if (parameter == null)
            {
                return;
            }

            this.NmtStateTextBox.Text = parameter.Value;
        }

        private void ShowDiagnosticsGroupBox(bool online)
        {

            // Offline, the box is only hidden; its position is recomputed each time it is shown.
            if (!online)
            {
                this.DiagnosticsGroupBox.Visible = false;
                return;
            }

            this.DiagnosticsGroupBox.Visible = true;
            this.DiagnosticsGroupBox.Collapsed = false;

            // Places the box 6 pixels below whichever of the poll response and options boxes ends
            // lower, using their current heights so that collapsed boxes are taken into account.
            // With the designer sizes, 116 + 52 = 168 and 116 + 73 = 189, so it lands at 195.
            var pollResponseY = this.PollResponseGroupBox.Location.Y + this.PollResponseGroupBox.Height;
            var optionsY = this.OptionsGroupBox.Location.Y + this.OptionsGroupBox.Height;

            var offset = Math.Max(pollResponseY, optionsY) + 6;

            var point = new Point(this.DiagnosticsGroupBox.Location.X, offset);
            this.DiagnosticsGroupBox.Location = point;
        }
    }
}
