/*
 * Implements the "General" editor page for one module under a modular head. It shows the module's
 * position and address; the address can be changed only where the head's addressing mode is manual,
 * within the module's address limits, and is written to the core before the device object. It lists
 * the module's parameters that carry a custom item and are no I/O channel; a changed value goes to
 * the core and the device object, then the group conditions are evaluated again and each row's value
 * and access right are shown anew, so a row whose condition no longer holds becomes read-only.
 * Reload fills the controls while reloadInProgress is set, so the change handlers skip its values.
 */
namespace MelnoRio.Powerlink
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using _3S.CoDeSys.DeviceEditor;
    using _3S.CoDeSys.DeviceObject;

    using MelnoRio.Powerlink.OpenConfigurator;

    /// <summary>
    /// The General modular child editor.
    /// </summary>
    public partial class GeneralModularChildEditor : UserControl, IEditorPage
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
        /// Initializes a new instance of the <see cref="GeneralModularChildEditor"/> class.
        /// </summary>
        public GeneralModularChildEditor()
        {
            this.InitializeComponent();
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
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Sets the connector editor the page works on.
        /// </summary>
        public void SetEditor(IConnectorEditor editor)
        {
            this.connectorEditor = editor;
        }

        /// <summary>
        /// Reloads editor contents.
        /// </summary>
        public void Reload()
        {
            this.reloadInProgress = true;
            var frame = this.connectorEditor.ConnectorEditorFrame;
            var device = frame.GetAssociatedDeviceObject(false);

            this.PositionTextBox.Text = ObjectDictionary.GetChildModularDevicePosition(this.connectorEditor).ToString();

            // The limits are set before the value, which is assigned only when it lies within them.
            var limits = DeviceCatalogueFactory.GetMinimumAndMaximumAddressValues(frame.GetConnector(this.connectorEditor.ConnectorId, false));
            if (limits != null)
            {
                this.AddressNumericUpDown.Minimum = limits.Item1;
                this.AddressNumericUpDown.Maximum = limits.Item2;
            }

            var address = ObjectDictionary.GetChildModularDeviceAddress(this.connectorEditor);
            if (address >= this.AddressNumericUpDown.Minimum && address <= this.AddressNumericUpDown.Maximum)
            {
                this.AddressNumericUpDown.Value = address;
            }

            this.AddressNumericUpDown.Enabled = ObjectDictionary.GetAddressingModeFromParentObject(device.MetaObject.ParentObjectGuid) == DeviceCatalogueFactory.Addressing.manual;

            // I/O channels are left to the I/O mapping page. Each row keeps the index of its
            // connector and the parameter id, so a change finds the parameter again on the
            // writable device object.
            this.ParametersDataGridView.Rows.Clear();
            for (var index = 0; index < device.Connectors.Count; index++)
            {
                foreach (var parameter in device.Connectors[index].HostParameterSet.Cast<IParameter13>().Where(param => param.CustomItems.Count > 0 && param.ChannelType == ChannelType.None))
                {
                    var row = this.ParametersDataGridView.Rows[this.ParametersDataGridView.Rows.Add(parameter.VisibleName)];
                    row.Tag = Tuple.Create(index, parameter.Id);
                }
            }

            this.reloadInProgress = false;
            this.ShowParameterStates(device);
        }

        /// <summary>
        /// Saves the editor contents.
        /// </summary>
        public void Save(bool commit)
        {
            // Nothing to do here: every change is written through ObjectDictionary and
            // OpenConfiguratorInterface when it is made.
        }

        /// <summary>
        /// Shows the stored value of each listed parameter and makes its row read-only unless the
        /// parameter's offline access right is ReadWrite.
        /// </summary>
        private void ShowParameterStates(IDeviceObject device)
        {
            this.reloadInProgress = true;
            foreach (DataGridViewRow row in this.ParametersDataGridView.Rows)
            {
                var tag = (Tuple<int, long>)row.Tag;
                var parameter = (IParameter13)device.Connectors[tag.Item1].HostParameterSet.GetParameter(tag.Item2);
                row.Cells[this.ValueColumn.Index].Value = parameter.Value;
                row.ReadOnly = parameter.GetAccessRight(false) != AccessRight.ReadWrite;
            }

            this.reloadInProgress = false;
        }

        /// <summary>
        /// Writes a changed address to the core and then to the device object; on failure the
        /// stored address is shown again.
        /// </summary>
        private void AddressNumericUpDownValueChanged(object sender, EventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            var address = (int)this.AddressNumericUpDown.Value;
            try
            {
                OpenConfiguratorInterface.Instance.ChangeModuleAddress(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false), (uint)address);
                if (ObjectDictionary.SetChildModularDeviceAddress(this.connectorEditor, address))
                {
                    return;
                }
            }
            catch (OpenConfiguratorCoreException exc)
            {
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Module Editor", "Changing Address");
            }

            this.Reload();
        }

        /// <summary>
        /// Writes a changed parameter value to the core and to the device object, evaluates the
        /// group conditions again and shows the resulting values and access rights.
        /// </summary>
        private void ParametersDataGridViewCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.reloadInProgress)
            {
                return;
            }

            var tag = (Tuple<int, long>)this.ParametersDataGridView.Rows[e.RowIndex].Tag;
            var value = this.ParametersDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string ?? string.Empty;
            var device = this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            var parameter = device.Connectors[tag.Item1].HostParameterSet.GetParameter(tag.Item2);

            // The core knows the parameter by the uniqueID of its custom item, read by reflection as
            // in ObjectDictionary.
            var element = OpenConfiguratorInterface.Instance.GetCustomParameterElements(parameter).First();
            var uniqueId = element.GetType().GetProperty("uniqueID")?.GetValue(element, null) as string ?? string.Empty;
            try
            {
                OpenConfiguratorInterface.Instance.SetParameterValue(uniqueId, value, device.MetaObject.ObjectGuid);
                parameter.Value = value;
                OpenConfiguratorInterface.Instance.EvaluateParametersCondition(device.MetaObject.ObjectGuid, false);
            }
            catch (OpenConfiguratorCoreException exc)
            {
                APEEnvironment.MessageServiceWithKeys.Error(exc.Message, string.Empty, "General Module Editor", "Changing Parameter");
            }

            this.ShowParameterStates(this.connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
        }
    }
}
