using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;
using System.IO;
using System.Xml;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using MelnoRio.Powerlink.OpenConfigurator;
using MelnoRio.Powerlink.Properties;

namespace MelnoRio.Powerlink
{
    public class ObjectDictionary
    {
        #region PreDefine Values

        public const int NodeIdParameter = 0x08000000;

        public const int MasterNodeId = 240;

        private const long ObjectType = 0x1000000;

        private const long SubObjectType = 0x02000000;

        private const UInt32 AsyncSlotTimeoutObjectId = 0x1F8A;

        private const UInt32 AsyncSlotTimeoutSubObjectId = 0x02;

        private const UInt32 CycleTimeObjectId = 0x1006;

        private const UInt32 PrescalerAndAsyncMtuObjectId = 0x1F98;

        private const UInt32 AsyncMtuSubObjectId = 0x08;

        private const UInt32 PrescalerSubObjectId = 0x09;

        private const UInt32 PollResponseTimeoutObjectId = 0x1F92;

        public const UInt32 DefaultGatewayObjectId = 0x1E40;

        public const UInt32 DefaultGatewaySubObjectId = 0x05;

        private const UInt32 ServiceParameterNodeId = 0x08000000;

        private const UInt32 ServiceParameterCdcBuffer = 0x08000001;

        private const UInt32 ServiceParameterCdcBufferSize = 0x08000002;

        private const UInt32 ServiceParameterOutputSize = 0x08000003;

        private const UInt32 ServiceParameterInputSize = 0x08000004;

        private const UInt32 ServiceParameterLossOfSocTolerance = 0x08000005;

        private const UInt32 ServiceParameterNmtState = 0x08000006;

        private const UInt32 ServiceParameterNodeType = 0x08000007;

        private const UInt32 ServiceParameterOptional = 0x08000008;

        private const UInt32 ServiceParameterResetInOperational = 0x08000009;

        private const UInt32 ServiceParameterAutostartNode = 0x0800000A;

        private const UInt32 ServiceParameterTransmitsPRes = 0x0800000B;

        private const UInt32 ServiceParameterNetworkName = 0x0800000C;

        private const UInt32 ServiceParameterNetworkAddress = 0x0800000D;

        private const UInt32 ServiceParameterPollResponseSlaveTimeout = 0x0800000E;

        private const UInt32 ServiceParameterAsyncSlotTimeout = 0x0800000F;

        private const UInt32 ServiceParameterCycletime = 0x08000010;

        private const UInt32 ServiceParameterAsyncMTUsize = 0x08000011;

        private const UInt32 ServiceParameterDefaultGateway = 0x08000012;

        private const UInt32 ServiceParameterPrescaler = 0x08000013;

        internal const UInt32 ChildModularDeviceAddressParameterId = 0x08001001;

        internal const UInt32 ChildModularDevicePositionParameterId = 0x08001002;

        private const Int32 PollResponseDefaultOffset = 25;

        private const string ActualValue = "ActualValue";

        private const string DefaultValue = "DefaultValue";

        #endregion

        #region Description: Supported Features object over SDO - Arrive through PDO mapping

        public const UInt32 FeatureDllFeatureCn = 0x05000004;

        public const UInt32 FeatureDllFeatureMn = 0x05000005;

        public const UInt32 FeatureNmtCycleTimeGranularity = 0x05000007;

        public const UInt32 FeatureNmtCycleTimeMax = 0x05000008;

        public const UInt32 FeatureNmtCycleTimeMin = 0x05000009;

        public const UInt32 FeatureDllmnFeatureMultiplex = 0x07000002;

        public const UInt32 FeatureDllmnpResChaining = 0x07000003;

        public const UInt32 FeatureDllcnFeatureMultiplex = 0x06000001;

        public const UInt32 FeatureDllcnpResChaining = 0x06000002;

        #endregion

        /// <summary>
        /// Gets the openCONFIGURATOR interface object <see cref="OpenConfiguratorInterface"/> 
        /// </summary>
        private static OpenConfiguratorInterface OpenConfigurator
        {
            get { return OpenConfiguratorInterface.Instance; }
        }

        /// <summary>
        /// Gets the project handle associated with the primary project
        /// </summary>
        public static int ProjectHandle
        {
            get { return APEEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        /// <summary>
        /// Gets the object value from OpenConfigurator 
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="valueRead">Out Parameter - String containing object value</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool GetObjectValueFromOpenConfigurator(IConnectorEditor editor, uint objectId,
                                                                     out string valueRead)
        {
            // get the device object associated with the editor
            IDeviceObject deviceObject = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // get the node ID
            var nodeId = GetNodeId(deviceObject);
            // get the network ID
            var networkId = OpenConfiguratorInterface.NetworkId(deviceObject);
            return OpenConfigurator.GetObjectActualValue(networkId, nodeId, objectId, out valueRead) ==
                   ErrorCode.Success;
        }

        /// <summary>
        /// Gets the object value from OpenConfigurator 
        /// </summary>
        /// <param name="deviceObject">Device Object</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="valueRead">Out Parameter - String containing object value</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool GetObjectValueFromOpenConfigurator(IDeviceObject deviceObject, uint objectId,
                                                              out string valueRead)
        {
            // get the node ID
            var nodeId = GetNodeId(deviceObject);
            // get the network ID
            var networkId = OpenConfiguratorInterface.NetworkId(deviceObject);
            return OpenConfigurator.GetObjectActualValue(networkId, nodeId, objectId, out valueRead) ==
                   ErrorCode.Success;
        }

        /// <summary>
        /// Removes SDO parameter from the HostParameterSet of powerlink device
        /// </summary>
        /// <param name="editor">Device editor</param>
        /// <param name="index">Index</param>
        /// <param name="subIndex">subIndex</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool RemoveSdoParameter(IConnectorEditor editor, uint index, uint subIndex)
        {
            var parameterId = 0x05000000u | (index << 8) | subIndex;

            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            connector.HostParameterSet.RemoveParameter(parameterId);
            return true;
        }

        /// <summary>
        /// Creates an SDO parameter in the HostParameterSet of powerlink device
        /// </summary>
        /// <param name="dataType">POWERLINK data type name</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool CreateSdoParameter(IConnectorEditor editor, uint index, uint subIndex, string name, string dataType, string value)
        {
            var parameterId = 0x05000000u | (index << 8) | subIndex;

            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            var parameter = connector.HostParameterSet.AddParameter(parameterId, name, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                                                    ChannelType.None, DataTypeSupport.GetIecTypeFromPowerlinkDataType(dataType));
            parameter.Value = value;
            return true;
        }

        /// <summary>
        /// Creates an Input/Output Device Description Parameter for a slave device
        /// </summary>
        /// <param name="editor">Device editor of master</param>
        /// <param name="objectIndex">index of the object to add,e.g 0x6000</param>
        /// <param name="subObjectIndex">sub object index of the object to add, e.g 0x01</param>
        /// <param name="parameter">Parameter to add to the parameter set</param>
        /// <param name="input">Defines whether the parameter is an input or an output</param>
        /// <param name="instance">Each input and output can exist multiple times in a CN node
        /// instance specifies which instance the parameter belongs to.</param>
        /// <returns></returns>
        public static bool CreateIoParameter(IConnectorEditor editor, uint objectIndex, uint subObjectIndex,
                                                    IParameter parameter, bool input, byte instance)
        {
            // calculate the parameter Id based on PowerLink spec
            var channelBits = input ? 3u : 4u;
            var channel = input ? ChannelType.Input : ChannelType.Output;

            var parameterId = (instance > 0 ? instance - 1L : 0L) << 28 | channelBits << 24 |
                              objectIndex << 8 | subObjectIndex;

            // get connector on editor
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            // create data parameter name
            var parameterName = parameter.VisibleName + "_I" + objectIndex.ToString("X4") + "_S" +
                                subObjectIndex.ToString("X2");

            var dataType = string.Empty;

            // create PowerLink IEC data type according to parameter data type
            try
            {
                dataType = GetIecDataType(parameter);
            }
            catch (FormatException)
            {
                return false;
            }
            // add the parameter to the  host parameter set
            IParameter addedParameter = null;
            try
            {
                addedParameter = connector.HostParameterSet.AddParameter(parameterId, parameterName, AccessRight.ReadWrite,
                                                                        AccessRight.ReadWrite, channel, dataType);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e);
                addedParameter = connector.HostParameterSet.GetParameter(parameterId);
            }
            return addedParameter != null;
        }

        /// <summary>
        /// Creates the I/O parameter ID for powerlink code generation.
        /// This method applies to the input of the device interface editor.
        /// </summary>
        /// <param name="objectIndex">Object index to add</param>
        /// <param name="subObjectIndex">Object sub index to add</param>
        /// <param name="input">Defines whether the parameter is an input or an output</param>
        /// <param name="instance">Each input and output can exist multiple times in a CN node
        /// instance specifies which instance the parameter belongs to.</param>
        /// <returns></returns>
        public static long CalculateIoParameterId(uint objectIndex, uint subObjectIndex, bool input, byte instance)
        {
            // calculate the parameter Id based on PowerLink spec
            var channelBits = input ? 3u : 4u;

            return (instance > 0 ? instance - 1L : 0L) << 28 | channelBits << 24 |
                   objectIndex << 8 | subObjectIndex;
        }

        /// <summary>
        /// Creates an Input/Output Device Description Parameter for a slave device
        /// This method is used when creating parameters from the deviceInterface editor,
        /// the parameter name and data type can be different values
        /// </summary>
        /// <param name="editor">Device editor of master</param>
        /// <param name="objectIndex">index of the object to add,e.g 0x6000</param>
        /// <param name="subObjectIndex">sub object index of the object to add, e.g 0x01</param>
        /// <param name="parameterName">Parameter name</param>
        /// <param name="iecDataType">IEC 61131 data type.</param>
        /// <param name="input">Defines whether the parameter is an input or an output</param>
        /// <param name="instance">Each input and output can exist multiple times in a CN node
        /// instance specifies which instance the parameter belongs to.</param>
        /// <returns></returns>
        public static bool CreateIoParameter(IConnectorEditor editor, uint objectIndex, uint subObjectIndex,
                                                    string parameterName, string iecDataType, bool input, byte instance)
        {
            // calculate the parameter Id based on PowerLink spec
            var channelBits = input ? 3u : 4u;
            var channel = input ? ChannelType.Input : ChannelType.Output;

            var parameterId = (instance > 0 ? instance - 1L : 0L) << 28 | channelBits << 24 |
                              objectIndex << 8 | subObjectIndex;

            // get connector on editor
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            // add the parameter to the  host parameter set
            IParameter addedParameter = null;
            try
            {
                addedParameter = connector.HostParameterSet.AddParameter(parameterId, parameterName, AccessRight.ReadWrite,
                                                                        AccessRight.ReadWrite, channel, "std:" + iecDataType);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e);
                addedParameter = connector.HostParameterSet.GetParameter(parameterId);
            }

            return addedParameter != null;
        }

        /// <summary>
        /// Removes an Input/Output Device Description Parameter for a slave device
        /// </summary>
        /// <param name="editor">Device editor of master</param>
        /// <param name="objectIndex">index of the object to add,e.g 0x6000</param>
        /// <param name="subObjectIndex">sub object index of the object to add, e.g 0x01</param>
        /// <param name="parameter">the parameter to remove</param>
        /// <param name="input">Defines whether the parameter is an input or an output</param>
        /// <param name="instance">Each input and output can exist multiple times in a CN node
        /// instance specifies which instance the parameter belongs to.</param>
        /// <returns></returns>
        public static bool RemoveIoParameter(IConnectorEditor editor, uint objectIndex, uint subObjectIndex,
                                                    IParameter parameter, bool input, byte instance)
        {
            // calculate the parameter Id based on PowerLink spec
            var channelBits = input ? 3u : 4u;
            var parameterId = (instance > 0 ? instance - 1L : 0L) << 28 | channelBits << 24 |
                              objectIndex << 8 | subObjectIndex;
            // get connector on editor
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            // remove the parameter from the host parameter set
            connector.HostParameterSet.RemoveParameter(parameterId);

            return true;
        }

        /// <summary>
        /// Removes an Input/Output Device Description Parameter for a slave device
        /// </summary>
        /// <param name="editor">Device editor of master</param>
        /// <param name="objectIndex">index of the object to add,e.g 0x6000</param>
        /// <param name="subObjectIndex">sub object index of the object to add, e.g 0x01</param>
        /// <param name="input">Defines whether the parameter is an input or an output</param>
        /// <param name="instance">Each input and output can exist multiple times in a CN node
        /// instance specifies which instance the parameter belongs to.</param>
        /// <returns></returns>
        public static bool RemoveIoParameter(IConnectorEditor editor, uint objectIndex, uint subObjectIndex, bool input,
                                                    byte instance)
        {
            var channelBits = input ? 3u : 4u;
            var parameterId = (instance > 0 ? instance - 1L : 0L) << 28 | channelBits << 24 |
                              objectIndex << 8 | subObjectIndex;

            // get connector on editor
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            if (connector == null)
            {
                return false;
            }

            // remove the parameter from the host parameter set
            connector.HostParameterSet.RemoveParameter(parameterId);

            return true;
        }

        /// <summary>
        /// Moves an Input/Output parameter from one instance id to another, keeping its name, type
        /// and channel
        /// </summary>
        /// <returns>True if successful, otherwise false</returns>
        public static bool UpdateIoParameterId(IConnectorEditor editor, long fromId, long toId)
        {
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            var parameter = connector?.HostParameterSet.GetParameter(fromId) as IParameter13;
            if (parameter == null)
            {
                return false;
            }

            connector.HostParameterSet.RemoveParameter(fromId);
            connector.HostParameterSet.AddParameter(toId, parameter.VisibleName, parameter.GetAccessRight(true),
                                                    parameter.GetAccessRight(false), parameter.ChannelType, parameter.Type);
            return true;
        }

        /// <summary>
        /// Gets the powerlink's master addressing mode from the parent modular device object
        /// </summary>
        /// <param name="parentObjectGuid">Parent Guid</param>
        /// <returns>Powerlink's addressing mode</returns>
        public static DeviceCatalogueFactory.Addressing GetAddressingModeFromParentObject(Guid parentObjectGuid)
        {
            var head = DeviceCatalogueFactory.GetModularDeviceHead(parentObjectGuid);
            if (head == null)
            {
                return DeviceCatalogueFactory.Addressing.None;
            }

            var deviceObject = head.Object as IDeviceObject;
            IConnector connector = deviceObject?.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55557);
            if (connector == null)
            {
                return DeviceCatalogueFactory.Addressing.None;
            }

            return DeviceCatalogueFactory.GetModuleAddressingMode(connector);
        }

        public static int GetChildModularDeviceAddress(IConnectorEditor editor)
        {
            var connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (connector.ModuleType != 55556)
            {
                return -1;
            }

            var parameter =
                connector.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ChildModularDeviceAddressParameterId);
            if (parameter == null || parameter.Value == null)
            {
                return -1;
            }

            return (int)Utilities.ConvertToUInt(parameter.Value);
        }

        public static bool SetChildModularDeviceAddress(IConnectorEditor editor, int newValue)
        {
            var connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (connector.ModuleType != 55556)
            {
                return false;
            }

            var parameter =
                editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.Cast<IParameter>()
                    .FirstOrDefault(param => param.Id == ChildModularDeviceAddressParameterId);
            if (parameter == null)
            {
                return false;
            }

            parameter.Value = newValue.ToString();
            editor.Save(true);
            return true;
        }

        public static int GetChildModularDevicePosition(IConnectorEditor editor)
        {
            var connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (connector.ModuleType != 55556)
            {
                return -1;
            }

            var parameter =
                connector.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ChildModularDevicePositionParameterId);
            if (parameter == null || parameter.Value == null)
            {
                return -1;
            }

            return (int)Utilities.ConvertToUInt(parameter.Value);
        }

        /// <summary>
        /// Gets the sub object set based on the object ID
        /// </summary>
        /// <param name="editor">editor interface</param>
        /// <param name="objectId">Object Id</param>
        /// <returns>Returns an array list of all sub objects under its parent object ID</returns>
        public static List<uint> GetSubObjectIds(IConnectorEditor editor, uint objectId)
        {
            List<uint> subObjectIds = new List<uint>();

            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false) : null;
            if (connector == null)
            {
                return subObjectIds;
            }

            var parameterSet = connector.HostParameterSet;

            subObjectIds.AddRange(
                from param in parameterSet.Cast<IParameter>()
                where param.HasSubElements && param.SubElements["Index"] != null &&
                      param.SubElements["SubIndex"] != null
                where
                    Utilities.ConvertToUInt(param.SubElements["Index"].Value) == objectId
                select Utilities.ConvertToUInt(param.SubElements["SubIndex"].Value));

            return subObjectIds;
        }

        /// <summary>
        /// Gets if the ActualValue parameter has value
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="subObject">Sub object param - to enable the method to read both Sub Object AND OBject values</param>
        /// <returns></returns>
        public static bool ActualValueExists(IConnectorEditor editor, uint objectId, uint subObjectId, bool subObject)
        {
            string valueRead;
            if (!ReadActualValue(editor, objectId, subObjectId, subObject, out valueRead))
            {
                return false;
            }

            if (string.IsNullOrEmpty(valueRead))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the object value, that is, ActualValue
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="valueRead">Out Parameter - String containing object value</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool GetObjectValue(IConnectorEditor editor, uint objectId, out string valueRead)
        {
            return ReadObjectValue(editor, objectId, 0, false, out valueRead);
        }

        /// <summary>
        /// Gets the sub object value
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="valueRead">Out Parameter - String containing object value</param>
        /// <returns>True - if successful, otherwise false<</returns>
        public static bool GetSubObjectValue(IConnectorEditor editor, uint objectId, uint subObjectId, out string valueRead)
        {
            return ReadObjectValue(editor, objectId, subObjectId, true, out valueRead);
        }

        /// <summary>
        /// Sets the value of an object, that is, ActualValue, and also sends change to 
        /// OpenConfigurator
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="valueToWrite">String containing value to write</param>
        /// <returns>True - if successful, otherwise false<</returns>
        public static bool SetObjectValue(IConnectorEditor editor, uint objectId, string valueToWrite)
        {
            // get the device object associated with the editor
            var deviceObject = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // get the node ID
            var nodeId = GetNodeId(deviceObject);
            // get the network ID
            var networkId = OpenConfiguratorInterface.NetworkId(deviceObject);

            return ((OpenConfigurator.SetObjectActualValue(networkId, nodeId, objectId, valueToWrite)) ==
                    ErrorCode.Success && WriteObjectValue(editor, objectId, 0, false, valueToWrite));
        }

        /// <summary>
        /// Sets the actual value, and sends the value to  OpenConfigurator
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="valueToWrite">Value to write</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetSubObjectValue(IConnectorEditor editor, uint objectId, uint subObjectId,
                                                    string valueToWrite)
        {
            var nodeId = GetNodeId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));

            return ((OpenConfigurator.SetSubObjectActualValue(networkId, nodeId, objectId,
                                                                  (byte)subObjectId,
                                                                  valueToWrite) == ErrorCode.Success) &&
                    WriteObjectValue(editor, objectId, subObjectId, true, valueToWrite));
        }

        /// <summary>
        /// Sets the sub object value but does not send the value to OpenConfigurator
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="valueToWrite">Value to write</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetSubObjectValueOnly(IConnectorEditor editor, uint objectId, uint subObjectId,
                                                        string valueToWrite)
        {
            return WriteObjectValue(editor, objectId, subObjectId, true, valueToWrite);
        }

        /// <summary>
        /// Gets the slave's node ID
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <returns>Int32 indicating the node ID, otherwise -1, if not found</returns>
        public static int GetSlaveNodeId(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, NodeIdParameter);
            if (parameter == null)
            {
                return -1;
            }
            int result;
            if (int.TryParse(parameter.Value, out result))
            {
                return result;
            }
            return -1;
        }

        /// <summary>
        /// Sets the new Node ID.
        /// </summary>
        /// <param name="editor">Connector editor interface</param>
        /// <param name="nodeId">New Node Id value</param>
        /// <returns>True, if successful = Node Id is unique, otherwise False</returns>
        public static bool SetNodeId(IConnectorEditor editor, int nodeId)
        {
            // if the new value is invalid, return false
            if (nodeId <= 0)
            {
                return false;
            }
            var oldValue = GetSlaveNodeId(editor);
            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetNodeId(networkId, (byte)oldValue, (byte)nodeId) != 0)
            {
                return false;
            }
            var parameter = GetParameterToWrite(editor, NodeIdParameter);

            if (parameter == null)
            {
                return false;
            }
            parameter.Value = nodeId.ToString();
            return true;
        }

        /// <summary>
        /// Sets the Slot timeout
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="timeout">Value to set</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetSlotTimeout(IConnectorEditor editor, int timeout)
        {
            // set timeout only if it is not the same as the original
            if (GetAsyncSlotTimeout(editor) == timeout)
            {
                return true;
            }

            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetAsyncSlotTimeout(networkId, (uint)timeout) != 0)
            {
                return false;
            }
            WriteToServiceParameters(editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null, ServiceParameterAsyncSlotTimeout, timeout.ToString());
            return true;
        }

        /// <summary>
        /// Gets the Async Slot timeout
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetAsyncSlotTimeout(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterAsyncSlotTimeout);
            if (parameter == null)
            {
                return -1;
            }
            int asyncSlotTimeout;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out asyncSlotTimeout))
            {
                return asyncSlotTimeout;
            }

            return -1;
        }

        /// <summary>
        /// Gets the Async Slot timeout
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetAsyncSlotTimeout(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterAsyncSlotTimeout);
            if (parameter == null)
            {
                return -1;
            }
            int asyncSlotTimeout;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out asyncSlotTimeout))
            {
                return asyncSlotTimeout;
            }

            return -1;
        }

        /// <summary>
        /// Gets the cycle time
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetCycleTime(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterCycletime);
            if (parameter == null)
            {
                return -1;
            }
            int cycleTime;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out cycleTime))
            {
                return cycleTime;
            }
            return -1;
        }

        /// <summary>
        /// Gets the cycle time
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetCycleTime(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterCycletime);

            if (parameter == null)
            {
                return -1;
            }
            int cycleTime;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out cycleTime))
            {
                return cycleTime;
            }

            return -1;
        }

        /// <summary>
        /// Sets the cycle time
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="cycleTime">Cycle time to set</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetCycleTime(IConnectorEditor editor, int cycleTime)
        {
            // set timeout only if it is not the same as the original
            if (GetCycleTime(editor) == cycleTime)
            {
                return true;
            }

            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetCycleTime(networkId, (uint)cycleTime) != 0)
            {
                return false;
            }
            WriteToServiceParameters(editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null, ServiceParameterCycletime, cycleTime.ToString());
            return true;
        }

        /// <summary>
        /// Gets the Async Mtu
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetAsyncMtu(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterAsyncMTUsize);
            if (parameter == null)
            {
                return -1;
            }
            int asyncMtu;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out asyncMtu))
            {
                return asyncMtu;
            }
            return -1;
        }

        /// <summary>
        /// Gets the Async Mtu
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetAsyncMtu(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterAsyncMTUsize);
            if (parameter == null)
            {
                return -1;
            }
            int asyncMtu;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out asyncMtu))
            {
                return asyncMtu;
            }

            return -1;
        }

        /// <summary>
        /// Sets the Async Mtu
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="asyncMtu">Mtu to set</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetAsyncMtu(IConnectorEditor editor, int asyncMtu)
        {
            // set timeout only if it is not the same as the original
            if (GetAsyncMtu(editor) == asyncMtu)
            {
                return true;
            }

            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetAsyncMtu(networkId, (ushort)asyncMtu) != 0)
            {
                return false;
            }
            WriteToServiceParameters(editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null, ServiceParameterAsyncMTUsize, asyncMtu.ToString());
            return true;
        }


        /// <summary>
        /// Gets the Prescaler
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetPrescaler(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterPrescaler);
            if (parameter == null)
            {
                return -1;
            }
            int prescaler;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out prescaler))
            {
                return prescaler;
            }
            return -1;
        }

        /// <summary>
        /// Gets the Prescaler
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetPrescaler(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterPrescaler);
            if (parameter == null)
            {
                return -1;
            }
            int prescaler;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out prescaler))
            {
                return prescaler;
            }
            return -1;
        }

        /// <summary>
        /// Sets the Prescaler
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="prescalerValue">Prescaler to set</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetPrescaler(IConnectorEditor editor, int prescalerValue)
        {
            // set timeout only if it is not the same as the original
            if (GetPrescaler(editor) == prescalerValue)
            {
                return true;
            }

            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetPrescaler(networkId, (ushort)prescalerValue) != 0)
            {
                return false;
            }
            WriteToServiceParameters(editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null, ServiceParameterPrescaler, prescalerValue.ToString());
            return true;
        }

        /// <summary>
        /// Sets the PRes timeout value
        /// </summary>
        /// <param name="editor">Device editor of the master</param>
        /// <param name="slaveNodeId">Node ID of the slave device</param>
        /// <param name="presTimeout">PRes timeout value to set</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool SetPResTimeout(IConnectorEditor editor, uint slaveNodeId, uint presTimeout)
        {
            uint currentPresTimeout;
            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.GetPresTimeout(networkId, (byte)slaveNodeId, out currentPresTimeout) != 0)
            {
                return false;
            }

            // if it is the same value, no need to send to openCONFIGURATOR
            if (currentPresTimeout == presTimeout)
            {
                return true;
            }

            if (OpenConfigurator.SetPresTimeout(networkId, (byte)slaveNodeId, presTimeout) != 0)
            {
                return false;
            }
            WriteToServiceParameters(editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null, ServiceParameterPollResponseSlaveTimeout, presTimeout.ToString());
            return true;
        }

        /// <summary>
        /// Gets the PRes timeout from the parameter set
        /// </summary>
        /// <param name="deviceObject">Powerlink slave device object</param>
        /// <returns>The PRes timeout</returns>
        public static int GetPResTimeout(IDeviceObject deviceObject)
        {
            var value = GetValueFromServiceParameters(deviceObject, ServiceParameterPollResponseSlaveTimeout);

            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            int parsedValue;
            if (!int.TryParse(value, out parsedValue))
            {
                return 0;
            }
            return parsedValue;
        }

        /// <summary>
        /// Gets the lower limit of the PRes timeout
        /// </summary>
        /// <param name="editor">Device editor of Master</param>
        /// <returns>PRes timeout lower limit</returns>
        public static uint GetPResTimeoutLowerLimit(IConnectorEditor editor)
        {
            return 0;
        }

        /// <summary>
        /// Gets the upper limit of the PRes timeout, that is, the cycle time of the master
        /// </summary>
        /// <param name="editor">Device editor of slave</param>
        /// <returns>PRes timeout upper limit</returns>
        public static uint GetPResTimeoutUpperLimit(IConnectorEditor editor)
        {
            string cycleTimeValue;
            if (!GetObjectValueFromOpenConfigurator(GetMasterDeviceFromSlaveDeviceObject(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false)), CycleTimeObjectId, out cycleTimeValue) ||
                string.IsNullOrEmpty(cycleTimeValue))
            {
                return 0;
            }

            return Convert.ToUInt32(cycleTimeValue, 16);
        }

        /// <summary>
        /// Gets the loss of SoC tolerance value
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetLossOfSocTolerance(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterLossOfSocTolerance);
            if (parameter == null)
            {
                return -1;
            }
            int socTolerance;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out socTolerance))
            {
                return socTolerance;
            }

            return -1;
        }

        /// <summary>
        /// Gets the Loss Of Soc Tolerance
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>Int - if successful, otherwise -1</returns>
        public static int GetLossOfSocTolerance(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterLossOfSocTolerance);
            if (parameter == null)
            {
                return -1;
            }
            int socTolerance;
            if (int.TryParse(parameter.Value.Replace("'", string.Empty), out socTolerance))
            {
                return socTolerance;
            }
            return -1;
        }


        /// <summary>
        /// Gets the current PRes transmission value
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <returns>True, if powerlink node transmits Pres, otherwise False</returns>
        public static bool GetTransmitsPRes(IConnectorEditor editor)
        {
            var stringValue =
                editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).Connectors.Cast<IConnector>()
                     .First(conn => conn.ModuleType == 40000)
                     .HostParameterSet.GetParameter(ServiceParameterTransmitsPRes)
                    .Value.Replace("'", string.Empty);

            if (string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            bool transmitsPRes;
            if (!bool.TryParse(stringValue, out transmitsPRes))
            {
                return false;
            }

            return transmitsPRes;
        }

        /// <summary>
        /// Gets the current PRes transmit value
        /// </summary>
        /// <param name="masterDeviceObject">The powerlink master device object</param>
        /// <returns>True if transmit PRes is true, otherwise false</returns>
        public static bool GetTransmitsPRes(IDeviceObject masterDeviceObject)
        {
            var stringValue =
                masterDeviceObject.Connectors.Cast<IConnector>()
                     .First(conn => conn.ModuleType == 40000)
                     .HostParameterSet.GetParameter(ServiceParameterTransmitsPRes)
                    .Value.Replace("'", string.Empty);

            if (string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            bool transmitsPRes;
            if (!bool.TryParse(stringValue, out transmitsPRes))
            {
                return false;
            }

            return transmitsPRes;
        }

        /// <summary>
        /// Sets the mode of the master - Transmit PRes
        /// </summary>
        /// <param name="masterEditor">The master editor</param>
        /// <param name="transmitsPResToSet">boolean - true if Master transmits PRes, otherwise false</param>
        /// <returns></returns>
        public static bool SetTransmitsPRes(IConnectorEditor masterEditor, bool transmitsPResToSet)
        {
            var parameter = GetParameterToWrite(masterEditor, ServiceParameterTransmitsPRes);
            if (parameter == null)
            {
                return false;
            }

            if (parameter.Value != transmitsPResToSet.ToString())
            {
                var networkId = OpenConfiguratorInterface.NetworkId(masterEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                if (OpenConfigurator.SetTransmitPRes(networkId, transmitsPResToSet) != 0)
                {
                    return false;
                }

                parameter.Value = transmitsPResToSet.ToString();
            }

            return true;
        }

        /// <summary>
        /// Checks whether the PRes mode is available for modification in the editor
        /// </summary>
        /// <param name="masterEditor">The PowerLink master editor</param>
        /// <returns>
        /// True, if the PRes mode cannot be changed, otherwise false
        /// </returns>
        public static bool TransmitPResIsReadOnly(IConnectorEditor masterEditor)
        {
            var chainedNodes = APEEnvironment.DeviceManager.GetChildDevices(masterEditor.ConnectorEditorFrame.GetConnector(masterEditor.ConnectorId, false));

            var deviceObjects = chainedNodes.Select(cd => APEEnvironment.ObjectManager.GetObjectToRead(cd.ProjectHandle, cd.ObjectGuid).
                    Object as IDeviceObject).Where(devObj => devObj != null);

            var networkId = OpenConfiguratorInterface.NetworkId(masterEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            bool status;
            var ret = OpenConfigurator.CheckForAnyNodeChained(networkId, from devObj in deviceObjects select GetNodeId(devObj),
                                                                    out status) == ErrorCode.Success;
            return ret && status;
        }

        /// <summary>
        /// Sets the loss of SoC tolerance value
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="lossOfSocToleranceValue">Loss of SoC tolerance value</param>
        /// <returns>True - if successful, otherwise false</returns>
        public static bool SetLossOfSocTolerance(IConnectorEditor editor, int lossOfSocToleranceValue)
        {
            // return without change if the values are the same
            if (GetLossOfSocTolerance(editor) == lossOfSocToleranceValue)
            {
                return true;
            }

            // send loss of SoC tolerance to openconfigurator
            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var err = OpenConfigurator.SetLossOfSocToleranceValue(networkId, MasterNodeId,
                                                                  (uint)lossOfSocToleranceValue);

            if (err != ErrorCode.Success)
            {
                throw (new OpenConfiguratorCoreException(Resources.ErrorLossOfSocTolerance + Resources.Response + err));
            }


            var parameter = GetParameterToWrite(editor, ServiceParameterLossOfSocTolerance);
            if (parameter == null)
            {
                return false;
            }
            parameter.Value = lossOfSocToleranceValue.ToString();
            return true;
        }

        /// <summary>
        /// Gets the default gateway value
        /// </summary>
        /// <param name="editor">Master editor</param>
        /// <returns>The default gateway</returns>
        public static string GetDefaultGateway(IConnectorEditor editor)
        {
            var parameter = GetParameterToRead(editor, ServiceParameterDefaultGateway);

            return parameter == null ? null : parameter.Value.Replace("'", string.Empty);
        }

        /// <summary>
        /// Gets the default gateway value
        /// </summary>
        /// <param name="masterDeviceObject">Master device object</param>
        /// <returns>The default gateway</returns>
        public static string GetDefaultGateway(IDeviceObject masterDeviceObject)
        {
            var connector = masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var parameter =
                connector.HostParameterSet.GetParameter(ServiceParameterDefaultGateway);

            return parameter == null ? null : parameter.Value.Replace("'", string.Empty);
        }

        /// <summary>
        /// Sets the default gateway
        /// </summary>
        /// <param name="editor">Master editor</param>
        /// <param name="defaultGateway">The default gateway</param>
        /// <returns>True if successful, otherwise false</returns>
        public static bool SetDefaultGateway(IConnectorEditor editor, string defaultGateway)
        {
            if (GetDefaultGateway(editor) == defaultGateway)
            {
                return true;
            }

            var networkId = OpenConfiguratorInterface.NetworkId(editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            if (OpenConfigurator.SetSubObjectActualValue(networkId, MasterNodeId,
                                                           DefaultGatewayObjectId, (byte)DefaultGatewaySubObjectId,
                                                           defaultGateway) != ErrorCode.Success)
            {
                return false;
            }
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;
            var defaultGatewayDeviceDescriptionValue = $"'{defaultGateway}'";
            WriteToServiceParameters(connector, ServiceParameterDefaultGateway, defaultGatewayDeviceDescriptionValue);
            return true;
        }

        /// <summary>
        /// Gets the next available Node ID
        /// </summary>
        /// <param name="deviceObject"> Powerlink master device object</param>
        /// <returns>The next available node ID</returns>
        public static int GetNextAvailableNodeId(IDeviceObject deviceObject)
        {
            List<int> nodesInUse = GetListOfNodeIds(deviceObject).ToList();
            int max = nodesInUse.Max(id => (int?)id) ?? 0;
            return Enumerable.Range(1, max + 1).Except(nodesInUse).Min();
        }

        /// <summary>
        /// Gets the list of used node IDs
        /// </summary>
        /// <param name="deviceObject">Powerlink master device object</param>
        /// <returns>List of all valid node IDs</returns>
        public static IEnumerable<int> GetListOfNodeIds(IDeviceObject deviceObject)
        {
            var iDeviceManager = APEEnvironment.DeviceManager;
            var masterConn = iDeviceManager.GetParent(deviceObject.Connectors[0]).FindConnectors(40000, ConnectorRole.Parent);
            return
                iDeviceManager.GetChildDevices(masterConn.First())
                    .SelectMany(dev => dev.FindConnectors(55555, ConnectorRole.Child))
                    .Where(dev => dev.GetDeviceObject().MetaObject.ObjectGuid != deviceObject.MetaObject.ObjectGuid)
                    .Select(device => device.HostParameterSet.GetParameter(NodeIdParameter).Value)
                    .Select(int.Parse);
        }

        /// <summary>
        /// Gets the list of used node IDs
        /// </summary>
        /// <param name="masterDeviceObject">Powerlink master device object - used when only the slave device object is required</param>
        /// <returns>List of all valid node IDs</returns>
        public static IEnumerable<int> GetListOfNodeIdsByMaster(IDeviceObject masterDeviceObject)
        {
            var iDeviceManager = APEEnvironment.DeviceManager;
            var masterConn =
                masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            return
                iDeviceManager.GetChildDevices(masterConn)
                    .SelectMany(dev => dev.FindConnectors(55555, ConnectorRole.Child))
                    .Where(dev => dev.GetDeviceObject().MetaObject.ObjectGuid != masterDeviceObject.MetaObject.ObjectGuid)
                    .Select(device => device.HostParameterSet.GetParameter(NodeIdParameter).Value)
                    .Select(int.Parse);
        }

        /// <summary>
        /// Gets the list of slave device objects
        /// </summary>
        /// <param name="masterDeviceObject">Powerlink master device object</param>
        /// <returns>List of device objects</returns>
        public static IEnumerable<IDeviceObject> GetListOfSlaveDeviceByMaster(IDeviceObject masterDeviceObject)
        {
            var returnList = new List<IDeviceObject>();

            var iDeviceManager = APEEnvironment.DeviceManager;
            var masterConn =
                masterDeviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            var childDevs = iDeviceManager.GetChildDevices(masterConn)
                                          .SelectMany(dev => dev.FindConnectors(55555, ConnectorRole.Child));

            returnList.AddRange(
                childDevs.Select(conn => conn.GetDeviceObject()));

            return returnList;
        }

        /// <summary>
        /// Gets all the Powerlink devices under the master device.
        /// </summary>
        /// <param name="deviceObject">The Powerlink device object - whether master or slave</param>
        /// <returns>A list of Powerlink device objects</returns>
        public static IEnumerable<IDeviceObject> GetAllPowerlinkDevices(IDeviceObject deviceObject)
        {
            List<IDeviceObject> returnList = new List<IDeviceObject>();
            var iDeviceManager = APEEnvironment.DeviceManager;
            var masterConn =
                iDeviceManager.GetParent(
                    deviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 55555))
                              .FindConnectors(40000, ConnectorRole.Parent).First();
            returnList.Add(masterConn.GetDeviceObject());
            var childDevs = iDeviceManager.GetChildDevices(masterConn)
                                          .SelectMany(dev => dev.FindConnectors(55555, ConnectorRole.Child));
            returnList.AddRange(childDevs.Select(conn => conn.GetDeviceObject()));
            return returnList;
        }

        /// <summary>
        /// Sets the Asynchronous only node.
        /// </summary>
        /// <param name="connectorEditor">The connector editor</param>
        /// <param name="nodeId">Node ID</param>
        public static void SetAsyncOnlyNode(IConnectorEditor connectorEditor, byte nodeId)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var err = OpenConfigurator.SetAsynconly(networkId, nodeId);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorAsyncOnlyMode + nodeId +
                                                                        Resources.Response
                                                                        + err));
            }
            IConnector connector = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, true);
            WriteToServiceParameters(connector, ServiceParameterNodeType, "3");

            connectorEditor.Save(true);
            // trigger reload in master
            TriggerMasterReload(connector);
        }

        public static int GetNodeTypeIndex(IDeviceObject deviceObject)
        {
            return int.Parse(GetValueFromServiceParameters(deviceObject, ServiceParameterNodeType));
        }

        /// <summary>
        /// Sets the Chained node 
        /// </summary>
        /// <param name="connectorEditor">The connector editor</param>
        /// <param name="nodeId">Node ID</param>
        public static void SetChainedNode(IConnectorEditor connectorEditor, byte nodeId)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var err = OpenConfigurator.SetChained(networkId, nodeId);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorChainedNode + nodeId +
                                                                        Resources.Response + err));
            }

            WriteToServiceParameters(connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, true), ServiceParameterNodeType, "2");

            connectorEditor.Save(true);

            err = OpenConfigurator.SetTransmitPRes(networkId, true);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorTransmitPresNode + nodeId +
                                                                        Resources.Response + err));
            }
            IMetaObject metaObject;

            var masterConn = GetWritableMasterConnector(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false), out metaObject);

            WriteToServiceParameters(masterConn, ServiceParameterTransmitsPRes, "TRUE");
            APEEnvironment.ObjectManager.SetObject(metaObject, true, null);
        }

        public static void SetAutostartNode(IConnectorEditor connectorEditor, byte nodeId, bool autostart)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true));
            var err = OpenConfigurator.SetAutostartNode(networkId, nodeId, autostart);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorAutostartNode + nodeId +
                                                                        Resources.Response + err));
            }
            WriteToServiceParameters(connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, true), ServiceParameterAutostartNode, autostart.ToString().ToUpperInvariant());
            connectorEditor.Save(true);
        }

        public static bool GetAutostartNode(IDeviceObject deviceObject)
        {
            var value = GetValueFromServiceParameters(deviceObject, ServiceParameterAutostartNode);

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            bool autostart;
            if (!bool.TryParse(value, out autostart))
            {
                return false;
            }

            return autostart;
        }

        public static void SetResetInOperationalNode(IConnector connector, byte nodeId, bool set)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connector.GetDeviceObject());
            var err = OpenConfigurator.SetResetInOperationalNode(networkId, nodeId, set);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorOperationalMode + nodeId +
                                                                        Resources.Response + err));
            }
            WriteToServiceParameters(connector, ServiceParameterResetInOperational, set.ToString().ToUpperInvariant());
        }

        public static bool GetResetInOperationalNode(IDeviceObject deviceObject)
        {
            var value = GetValueFromServiceParameters(deviceObject, ServiceParameterResetInOperational);

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            bool reset;
            if (!bool.TryParse(value, out reset))
            {
                return false;
            }
            return reset;
        }

        /// <summary>
        /// Sets the node to the normal node type
        /// </summary>
        /// <param name="connectorEditor">The connector editor</param>
        /// <param name="nodeId">Node ID</param>
        public static void SetNormalNode(IConnectorEditor connectorEditor, byte nodeId)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
            var err = OpenConfigurator.SetNormalNode(networkId, nodeId);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorNormalMode + nodeId +
                                                                        Resources.Response + err));
            }
            IConnector connector = connectorEditor.ConnectorEditorFrame.GetConnector(connectorEditor.ConnectorId, true);
            WriteToServiceParameters(connector, ServiceParameterNodeType, "1");
            // trigger reload in master
            TriggerMasterReload(connector);
        }


        public static void SetOptionalNode(IConnector connector, byte nodeId, bool optional)
        {
            var networkId = OpenConfiguratorInterface.NetworkId(connector.GetDeviceObject());
            var err = OpenConfigurator.SetOptionalNode(networkId, nodeId, optional);
            if (err != ErrorCode.Success)
            {
                throw
                    (new OpenConfiguratorCoreException(Resources.ErrorOptionalNode + nodeId +
                                                                        Resources.Response + err));
            }
            WriteToServiceParameters(connector, ServiceParameterOptional, optional.ToString().ToUpperInvariant());
        }

        public static bool GetOptionalNode(IDeviceObject deviceObject)
        {
            var value = GetValueFromServiceParameters(deviceObject, ServiceParameterOptional);

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            bool optional;
            if (!bool.TryParse(value, out optional))
            {
                return false;
            }
            return optional;
        }

        public static bool SetNetworkAddress(IConnector connector, string macAddress)
        {
            WriteToServiceParameters(connector, ServiceParameterNetworkAddress, macAddress);

            return true;
        }

        public static string GetNetworkAddress(IConnectorEditor connectorEditor)
        {
            return GetValueFromServiceParameters(connectorEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false), ServiceParameterNetworkAddress);
        }

        public static bool SetNetworkName(IConnector connector, string networkName)
        {
            WriteToServiceParameters(connector, ServiceParameterNetworkName, '\'' + networkName + '\'');
            return true;
        }

        public static string GetNetworkName(IConnectorEditor masterEditor)
        {
            return GetValueFromServiceParameters(masterEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(false), ServiceParameterNetworkName);
        }

        #region BuildAll functions

        public static void BuildAllNetwork(Guid ApplicationGuid)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            var devices = objectManager.GetAllObjects(ProjectHandle).Where(
                guid =>
                typeof(IDeviceObject).IsAssignableFrom(
                    objectManager.GetMetaObjectStub(ProjectHandle, guid).ObjectType)).Select(
                        guid => objectManager.GetObjectToRead(ProjectHandle, guid).Object as IDeviceObject).Where(
                            dev => dev.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == 40000));

            IDeviceManager deviceManager = APEEnvironment.DeviceManager;
            foreach (var device in devices)
            {
                if (device.Disable)
                {
                    continue;
                }
                IMetaObjectStub stub =
                    APEEnvironment.ObjectManagerUtilities.FindOwningObject(ProjectHandle, device.MetaObject.ObjectGuid,
                                                                       device.GetType());
                IMetaObjectStub applicationStub = APEEnvironment.ObjectManagerUtilities.FindOwningObject(ProjectHandle,
                                                                                                     ApplicationGuid,
                                                                                                     device.GetType());

                if (stub.ObjectGuid != applicationStub.ObjectGuid)
                {
                    continue;
                }
                var headConn = device.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 257);
                if(headConn == null)
                {
                    continue;
                }
                var headDevice = deviceManager.GetParent(headConn);
                if (!headDevice.IsDevice)
                {
                    continue;
                }
                var networkId = OpenConfiguratorInterface.NetworkId(device);
                var mainDeviceName = headDevice.Object.MetaObject.Name;
                OpenConfigurator.CreateModularNodesMappings(networkId, device);
                OpenConfigurator.SetEnabledDisabled(networkId, device);

                BuildNetwork(networkId, mainDeviceName, device);
            }
        }

        // provides main device name for a child device
        public static string MainDeviceNameFromSlaveDevice(IDeviceObject slaveDevice)
        {
            IDeviceObject masterDevice = PowerlinkCodesysSystemInterface.ParentDeviceObject(slaveDevice.Connectors,
                                                                                                55555);
            if (masterDevice == null)
            {
                return string.Empty;
            }

            IDeviceObject modularHead = PowerlinkCodesysSystemInterface.ParentDeviceObject(masterDevice.Connectors,
                                                                                           257);
            return modularHead?.MetaObject.Name ?? string.Empty;
        }

        // gets the node ID associated with the device object provided
        public static byte GetNodeId(IDeviceObject deviceObject)
        {
            var slaveConnector = deviceObject.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55555);
            if (slaveConnector == null)
            {
                return MasterNodeId;
            }
            return byte.Parse(slaveConnector.HostParameterSet.GetParameter(NodeIdParameter).Value);
        }

        # endregion BuildAll functions

        public static int GetFirstAvailableModularChildAddress(IConnector parentConnector)
        {
            var addresses = GetListOfModularChildAddresses(parentConnector);
            if (addresses.Count == 0)
            {
                return 1;
            }
            var first = Enumerable.Range(1, addresses.Count).Except(addresses).FirstOrDefault();
            if (first == 0)
            {
                first = addresses.Count + 1;
            }
            return first;
        }

        /// <summary>
        /// Gets the first available modular device address
        /// </summary>
        /// <param name="deviceObject">Child device object</param>
        /// <returns>Available address.</returns>
        public static int GetFirstAvailableModularChildAddress(IDeviceObject deviceObject)
        {
            var addresses = GetListOfModularChildAddressesUnderHead(deviceObject);

            Tuple<int, int> range =
                DeviceCatalogueFactory.GetMinimumAndMaximumAddressValues(
                    deviceObject?.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55556));
            if (range == null)
            {
                return 1;
            }

            string addressFromParam = deviceObject?.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55556)?.
                HostParameterSet.GetParameter(ChildModularDeviceAddressParameterId)?.Value ?? "";
            if (!string.IsNullOrEmpty(addressFromParam) && !addresses.Contains((int)Utilities.ConvertToUInt(addressFromParam)))
            {
                return (int)Utilities.ConvertToUInt(addressFromParam);
            }

            var rangeMin = range.Item1;
            var rangeMax = range.Item2;

            if (addresses.Count > 0 && addresses.Contains(rangeMin))
            {
                for (int i = rangeMin; i <= rangeMax; i++)
                {
                    if (!addresses.Contains(i))
                    {
                        return i;
                    }
                }
            }
            else
            {
                return rangeMin; // 1st IID to be added
            }

            return -1;
        }

        /// <summary>
        /// Gets the list of used addresses under a particular head
        /// </summary>
        /// <param name="deviceObject">Child device object</param>
        /// <returns>List of addresses</returns>
        private static List<int> GetListOfModularChildAddressesUnderHead(IDeviceObject deviceObject)
        {
            if (!(DeviceCatalogueFactory.GetModularDeviceHead(deviceObject.MetaObject.ObjectGuid)?.Object is IDeviceObject))
            {
                return new List<int>();
            }
            return
                (from param in
                     (from conn in
                          (from devObj in GetAllModularChildDevicesUnderParent(deviceObject.MetaObject.ParentObjectGuid)
                           where devObj.MetaObject.ObjectGuid != deviceObject.MetaObject.ObjectGuid
                           select devObj.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55556))
                      where conn != null
                      select conn.HostParameterSet.GetParameter(ChildModularDeviceAddressParameterId))
                 where param != null
                 select (int)Utilities.ConvertToUInt(param.Value)
                    into addr
                    orderby addr
                    select addr).ToList();
        }

        /// <summary>
        /// Gets the list of modular addresses
        /// </summary>
        /// <param name="parentConnector">Connector to get cousins for searching parameter set</param>
        /// <returns>List of addresses</returns>
        public static List<int> GetListOfModularChildAddresses(IConnector parentConnector)
        {
            var iDeviceManager = APEEnvironment.DeviceManager;
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            int projectHandle = APEEnvironment.Engine.Projects.PrimaryProject.Handle;

            return
                (from param in
                     (from conn in
                          (from devObj in
                               (from obj in
                                    (from devInfo in iDeviceManager.GetChildDevices(parentConnector)
                                     select objectManager.GetObjectToRead(projectHandle, devInfo.ObjectGuid))
                                select obj.Object as IDeviceObject)
                           where devObj != null
                           select devObj.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55556))
                      where conn != null
                      select
                          conn.HostParameterSet.Cast<IParameter>().
                          FirstOrDefault(param => param.Id == ChildModularDeviceAddressParameterId))
                 where param != null
                 select (int)Utilities.ConvertToUInt(param.Value)
                    into addr
                    orderby addr
                    select addr).ToList();
        }

        /// <summary>
        /// Gets all the PowerLink child devices under a parent
        /// </summary>
        /// <param name="parentGuid">Parent GUID</param>
        /// <returns></returns>
        public static IEnumerable<IDeviceObject> GetAllModularChildDevicesUnderParent(Guid parentGuid)
        {
            var parentConnector = DeviceCatalogueFactory.GetParentConnector(parentGuid);
            if (parentConnector == null)
            {
                return null;
            }

            var iDeviceManager = APEEnvironment.DeviceManager;
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            var projectHandle = APEEnvironment.Engine.Projects.PrimaryProject.Handle;

            return
                (from devObj in
                     (from meta in
                          (from devInfo in iDeviceManager.GetChildDevices(parentConnector)
                           select objectManager.GetObjectToRead(projectHandle, devInfo.ObjectGuid))
                      select meta.Object as IDeviceObject)
                 where devObj != null
                 select devObj).ToList();
        }

        /// <summary>
        /// Method used to build the network
        /// </summary>
        /// <param name="networkId">The openCONFIGURATOR's networkId</param>
        /// <param name="parentName">The main device's parent name - useful information when more than one master 
        /// is present to differentiate between the multiple CDC files</param>
        /// /// <param name="master">The master device object</param>
        private static void BuildNetwork(string networkId, string parentName, IDeviceObject master)
        {
            IObjectManager4 manager = APEEnvironment.ObjectManager;
            string buildOutput;
            ByteCollection build = new ByteCollection();
            var res = OpenConfigurator.BuildConfiguration(networkId, out buildOutput, build);           
            if (!res.IsSuccessful())
            {
                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuilding + " " + ((intResult)res).GetErrorMessage(),
                                                              Severity.Error, master.MetaObject.ObjectGuid);

                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                return;
            }

            var projectObjectMaster = manager.GetObjectToModify(master.MetaObject);
            var deviceObjectMaster = projectObjectMaster.Object as IDeviceObject;
            var modifiableConnector =
                deviceObjectMaster.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == 40000);

            AddBuildToDeviceDescriptor(build, modifiableConnector);

            var sizeParam = modifiableConnector.HostParameterSet.GetParameter(ServiceParameterCdcBufferSize);
            sizeParam.Value = build.Count.ToString();
            File.WriteAllText(GetFilePath() + "_" + parentName + "_Build.txt", buildOutput);

            string xmlBuild;
            res = OpenConfigurator.BuildProcessImage(networkId, MasterNodeId, out xmlBuild);
            if (!res.IsSuccessful())
            {
                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuilding + " " + ((intResult)res).GetErrorMessage(),
                                                              Severity.Error, master.MetaObject.ObjectGuid);
                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                return;
            }

            File.WriteAllText(GetFilePath() + "_" + parentName + "_XmlBuild.xml", xmlBuild);

            ProcessXmlOutput(xmlBuild, deviceObjectMaster);
            manager.SetObject(projectObjectMaster, true, null);
        }

        /// <summary>
        /// Processes the XML output generated by openCONFIGURATOR, goes allows setting of
        /// the process image sizes and the process image offsets required by the master
        /// </summary>
        /// <param name="xmlString">Output string from OpenConfigurator core</param>
        /// <param name="writeableMasterDeviceObject">Master device object</param>
        private static void ProcessXmlOutput(string xmlString, IDeviceObject writeableMasterDeviceObject)
        {
            var masterConn =
                writeableMasterDeviceObject.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 40000);
            if (masterConn == null)
            {
                return;
            }

            var doc = new XmlDocument();
            doc.LoadXml(xmlString);

            var processImages = doc.GetElementsByTagName("ProcessImage");

            var output =
                processImages.Cast<XmlNode>()
                             .Where(nd => nd.Attributes != null)
                             .FirstOrDefault(nd => nd.Attributes["type"].Value == "output");
            if (output != null)
            {
                if (output.Attributes != null)
                {
                    masterConn.HostParameterSet.GetParameter(ServiceParameterInputSize).Value = output.Attributes["size"].Value;
                }
                ProcessMappingObjectProcessImage(writeableMasterDeviceObject, Direction.Tx);
            }

            var input =
                processImages.Cast<XmlNode>()
                             .Where(nd => nd.Attributes != null)
                             .FirstOrDefault(nd => nd.Attributes["type"].Value == "input");
            if (input != null)
            {
                if (input.Attributes != null)
                {
                    masterConn.HostParameterSet.GetParameter(ServiceParameterOutputSize).Value = input.Attributes["size"].Value;
                }
                ProcessMappingObjectProcessImage(writeableMasterDeviceObject, Direction.Rx);
            }
        }

        private static void ProcessMappingObjectProcessImage(IDeviceObject writeableMasterDeviceObject,
                                                             Direction direction)
        {
            foreach (IDeviceObject deviceObject in GetListOfSlaveDeviceByMaster(writeableMasterDeviceObject))
            {
                var slaveDeviceObject = deviceObject;
                var manager = APEEnvironment.ObjectManager;
                IMetaObject iMetaObject = manager.GetObjectToModify(slaveDeviceObject.MetaObject);
                var isModified = false;

                slaveDeviceObject = iMetaObject.Object as IDeviceObject;
                if (slaveDeviceObject == null)
                {
                    return;
                }
                if (slaveDeviceObject.Disable)
                {
                    manager.SetObject(iMetaObject, false, null);
                    continue;
                }
                var nodeId = GetNodeId(slaveDeviceObject);

                var slaveConn =
                    slaveDeviceObject.Connectors.Cast<IConnector>().FirstOrDefault(
                        conn => conn.ModuleType == 55557);

                var networkId = OpenConfiguratorInterface.NetworkId(slaveDeviceObject);

                if (slaveConn != null)
                {
                    foreach (IDeviceObject iidDevice in OpenConfigurator.GetAllChildNodes(slaveConn.GetDeviceObject().MetaObject.ObjectGuid))
                    {
                        var modularDeviceObject = iidDevice;
                        IMetaObject iMetaObj = manager.GetObjectToModify(modularDeviceObject.MetaObject);
                        modularDeviceObject = iMetaObj.Object as IDeviceObject;
                        bool setObj = false;

                        if (modularDeviceObject.Disable)
                        {
                            manager.SetObject(iMetaObj, false, null);
                            continue;
                        }

                        IConnector modularConnector =
                            modularDeviceObject.Connectors.Cast<IConnector>().First(
                                conn => conn.ModuleType == 55556);

                        IEnumerable<IParameter13> parameters = from IParameter13 param in modularConnector.HostParameterSet
                                                               where param.Id >= 0x03000000 && param.Id < 0x08000000
                                                               select param;

                        var headDevice = OpenConfiguratorInterface.Instance.GetHeadDevice(modularDeviceObject);

                        var modularDeviceInterface = OpenConfiguratorInterface.Instance.GetModularDeviceInterface(headDevice);
                        var modularDeviceId = OpenConfiguratorInterface.Instance.GetModularDeviceId(modularDeviceObject);
                        var iidPosition =
                            Convert.ToUInt16("0" + modularConnector.HostParameterSet.GetParameter(ChildModularDevicePositionParameterId).Value);
                        foreach (IParameter13 param in parameters)
                        {
                            if (param.ChannelType == ChannelType.None || param.GetAccessRight(false) == AccessRight.None)
                            {
                                continue; // Ignore parameters without channel and write-only parameters
                            }
                            var iidDirection = param.ChannelType == ChannelType.Output
                                                  ? Direction.Tx
                                                  : Direction.Rx;

                            uint processImageOffset;

                            // not very efficient, get link back to a data object that represents the parameter instance
                            var parameterElement = OpenConfigurator.GetCustomParameterElements(param).FirstOrDefault();
                            if (parameterElement == null)
                            {
                                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuildingProcessImage,
                                                              Severity.Error, writeableMasterDeviceObject.MetaObject.ObjectGuid);
                                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                                continue;
                            }

                            // use reflection to get the CustomValueDataElement.uniqueId property
                            var uniqueId = parameterElement.GetType().GetProperty("uniqueID")?.GetValue(parameterElement, null) as string ?? "";

                            string modularChildDeviceParameterName = "";
                            if (OpenConfigurator.GetModuleParameterCurrentName(networkId, nodeId, modularDeviceInterface,
                                                                               modularDeviceId, iidPosition,
                                                                               uniqueId, out modularChildDeviceParameterName) != ErrorCode.Success)
                            {
                                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuildingProcessImage,
                                                              Severity.Error, writeableMasterDeviceObject.MetaObject.ObjectGuid); 
                                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                            }

                            if (OpenConfigurator.GetMappingParameterProcessImageOffset(networkId, nodeId,
                                                                                       iidDirection,
                                                                                       modularChildDeviceParameterName,
                                                                                       out processImageOffset) ==
                                ErrorCode.Success)
                            {
                                if (param.DriverSpecific != processImageOffset.ToString())
                                {
                                    param.DriverSpecific = processImageOffset.ToString();
                                    setObj = true;
                                }
                            }
                            else
                            {
                                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuildingProcessImage,
                                                              Severity.Error, writeableMasterDeviceObject.MetaObject.ObjectGuid);                                
                                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                            }
                        }
                        manager.SetObject(iMetaObj, setObj, null);
                    }
                }
                else
                {
                    IConnector masterConnector =
                        slaveDeviceObject.Connectors.Cast<IConnector>().First(
                            conn => conn.ModuleType == 55555);
                    var mappingRange = direction == Direction.Rx ? Enumerable.Range(0x1600, 256) : Enumerable.Range(0x1A00, 1);

                    foreach (int objectId in mappingRange)
                    {
                        int subIndex = direction == Direction.Rx ? objectId - 0x1600 : 0;

                        ObjectCollection objectMappingCollection = OpenConfigurator.GetMappedSubObjects(networkId,
                                                                                                     GetNodeId(deviceObject),
                                                                                                     (ushort)subIndex, direction,
                                                                                                     false);
                        if (objectMappingCollection == null || objectMappingCollection.Count == 0)
                        {
                            continue;
                        }

                        if (Convert.ToUInt64(objectMappingCollection.ElementAt(0).Value, 16) == 0)
                        {
                            // mapping object is not enabled
                            break;
                        }

                        for (byte mappingSubObjectIndex = 1; mappingSubObjectIndex < objectMappingCollection.Count; mappingSubObjectIndex++)
                        {
                            var objectMappingEntry = Convert.ToUInt64(objectMappingCollection.ElementAt(mappingSubObjectIndex).Value, 16);
                            if (objectMappingEntry == 0)
                            {
                                continue;
                            }

                            Direction procImgDir = direction == Direction.Rx ? Direction.Tx : Direction.Rx;
                            uint processImageOffset;
                            OpenConfigurator.GetMappingObjectProcessImageOffset(networkId, GetNodeId(deviceObject), procImgDir,
                                                                               (uint)objectId, mappingSubObjectIndex, out processImageOffset);

                            var index = (int)(objectMappingEntry & 0xFFFF);
                            var subObjIndex = (int)((objectMappingEntry & 0xFF0000) >> 16);
                            var memberIndex = direction == Direction.Rx ? 4 : 3;
                            var baseParamId = memberIndex << 24 | index << 8 | subObjIndex;

                            var param = masterConnector.HostParameterSet.Cast<IParameter13>().Where(
                                ip => (ip.Id & 0x0FFFFFFF) == baseParamId).ToList(); // id is same regardless of instance!
                            if (param.Count >= 1) // parameter exists... 
                            {
                                var instance = 0;
                                for (int i = 1; i < mappingSubObjectIndex; i++)
                                {
                                    var objIndexCheck = Convert.ToUInt64(objectMappingCollection.ElementAt(i).Value, 16);
                                    if (objIndexCheck == 0)
                                    {
                                        continue;
                                    }
                                    var tmpIndex = (ushort)(objIndexCheck & 0xFFFF);
                                    var tmpSubIndex = (byte)((objIndexCheck & 0xFF0000) >> 16);
                                    if (index == tmpIndex && subObjIndex == tmpSubIndex)
                                    {
                                        instance++;
                                    }
                                }

                                var parameterId = instance << 28 | memberIndex << 24 | index << 8 | subObjIndex;
                                var masterParameter =
                                    masterConnector.HostParameterSet.GetParameter(parameterId) as IParameter13;
                                if (masterParameter != null && masterParameter.DriverSpecific != processImageOffset.ToString())
                                {
                                    masterParameter.DriverSpecific = processImageOffset.ToString();
                                    isModified = true;
                                }
                            }
                            else
                            {
                                BuildErrorMessage msg = new BuildErrorMessage(Resources.ErrorBuildingProcessImage,
                                                              Severity.Error, writeableMasterDeviceObject.MetaObject.ObjectGuid);
                                SystemInstances.MessageStorage.AddMessage(APEEnvironment.CompilerMessageCategory, msg);
                            }
                        }
                    }
                }
                manager.SetObject(iMetaObject, isModified, null);
            }
        }

        /// <summary>
        /// Gets the file path used to write build output
        /// </summary>
        /// <returns></returns>
        private static string GetFilePath()
        {
            string pathToPrimary = Path.GetDirectoryName(SystemInstances.Engine.Projects.PrimaryProject.Path) + "\\";
            string fileName = Path.GetFileNameWithoutExtension(SystemInstances.Engine.Projects.PrimaryProject.Path);
            if (!string.IsNullOrEmpty(fileName))
            {
                return Path.Combine(pathToPrimary, fileName);
            }
            else
            {
                return pathToPrimary;
            }
        }

        /// <summary>
        /// Adds the build to the device description parameter
        /// </summary>
        /// <param name="build">Build string</param>
        /// <param name="modifiableConnector">Device connector</param>
        private static void AddBuildToDeviceDescriptor(ByteCollection build, IConnector modifiableConnector)
        {
            // delete existing parameter
            modifiableConnector.HostParameterSet.RemoveParameter(ServiceParameterCdcBuffer);

            var maxIndex = build.Count - 1;
            string dataType = string.Format("std:ARRAY[0..{0}] OF BYTE", maxIndex);

            // add parameter to the parameter set
            var parameter = modifiableConnector.HostParameterSet.AddParameter(ServiceParameterCdcBuffer, "CDC_Buffer",
                                                               AccessRight.Read, AccessRight.Read,
                                                               ChannelType.None, dataType);

            // encrypt the build
            var mainDevice =
                PowerlinkCodesysSystemInterface.MainDeviceObject(modifiableConnector.GetDeviceObject().Connectors, false);
            build = Utilities.Encrypt(build, mainDevice.DeviceIdentification.Id);

            var val = build.Aggregate("[ ", (current, element) => current + (element + ", "));
            val = val.TrimEnd(' ');
            val = val.TrimEnd(',');
            val += "]";
            parameter.Value = val;
        }

        /// <summary>
        /// Writes value to the powerlink device parameter set
        /// </summary>
        /// <param name="connector">Powerlink device connector</param>
        /// <param name="parameterId">Paraeter ID</param>
        /// <param name="valueToWrite">Value to write</param>
        private static void WriteToServiceParameters(IConnector connector, long parameterId, string valueToWrite)
        {
            if (connector == null)
            {
                return;
            }
            try
            {
                connector.HostParameterSet.GetParameter(parameterId).Value =
                    valueToWrite;
            }
            catch (ArgumentException e)
            {
                APEEnvironment.MessageServiceWithKeys.Error(Resources.UnableToGetServiceParam + parameterId.ToString("X") + Resources.Response + e.Message, null);
            }
        }

        /// <summary>
        /// Gets the value from the powerlink device parameter set
        /// </summary>
        /// <param name="deviceObject">Powerlink device object</param>
        /// <param name="parameterId">Parameter ID</param>
        /// <returns>Value of the service parameter</returns>
        private static string GetValueFromServiceParameters(IDeviceObject deviceObject, long parameterId)
        {
            try
            {
                var nodeId = GetNodeId(deviceObject);
                var moduleToFind = nodeId == MasterNodeId ? 40000 : 55555;
                var parameter =
                    deviceObject.Connectors.Cast<IConnector>().Where(conn => conn.ModuleType == moduleToFind).First(
                        conn =>
                        conn.HostParameterSet.GetParameter(NodeIdParameter).Value ==
                        nodeId.ToString()).HostParameterSet.GetParameter(parameterId);
                return parameter == null ? string.Empty : parameter.Value;
            }
            catch (InvalidOperationException e)
            {
                APEEnvironment.MessageServiceWithKeys.Error(Resources.UnableToGetServiceParam + parameterId.ToString("X") + Resources.Response + e.Message, null);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the writable master connector for a passed in slave connector
        /// </summary>
        /// <param name="slaveDeviceObject">Slave D object</param>
        /// <param name="parentMetaObject">Master meta object to write changes to</param>
        /// <returns>Main device connector of master D, returns  null on failure</returns>
        private static IConnector GetWritableMasterConnector(IDeviceObject slaveDeviceObject, out IMetaObject parentMetaObject)
        {
            var slaveConn =
                        slaveDeviceObject.Connectors.Cast<IConnector>().FirstOrDefault(
                            conn => conn.ModuleType == 55555);
            if (slaveConn == null)
            {
                parentMetaObject = null;
                return null;
            }

            var deviceManager = APEEnvironment.DeviceManager;
            var owner = deviceManager.GetParent(slaveConn);

            var objectManager = APEEnvironment.ObjectManager;

            parentMetaObject = objectManager.GetObjectToModify(ProjectHandle, owner.ObjectGuid);
            var masterDeviceObject = parentMetaObject.Object as IDeviceObject;
            if (masterDeviceObject == null)
            {
                return null;
            }

            return
                masterDeviceObject.Connectors.Cast<IConnector>()
                                  .First(conn => conn.ModuleType == 40000);
        }

        /// <summary>
        /// Gets the powerlink device object hosting the slave device object
        /// </summary>
        /// <param name="slaveDevice">Powerlink slave device object</param>
        /// <returns>Powerlink device owning the slave device or null on failure</returns>
        private static IDeviceObject GetMasterDeviceFromSlaveDeviceObject(IDeviceObject slaveDevice)
        {
            var deviceManager = APEEnvironment.DeviceManager;
            var slaveConn = slaveDevice.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55555);
            if (slaveConn == null)
            {
                return null;
            }
            return deviceManager.GetParent(slaveConn).Object as IDeviceObject;
        }

        /// <summary>
        /// Gets the parameter to read in a device editor
        /// </summary>
        /// <param name="editor">Enhanced device editor interface</param>
        /// <param name="parameterId">the parameter ID</param>
        /// <returns>The parameter to read</returns>
        private static IParameter GetParameterToRead(IConnectorEditor editor, long parameterId)
        {
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false) : null;
            return connector?.HostParameterSet.GetParameter(parameterId);
        }

        /// <summary>
        /// Gets the parameter to write in a device editor
        /// </summary>
        /// <param name="editor">Enhanced device editor interface</param>
        /// <param name="parameterId">the parameter ID</param>
        /// <returns>The parameter to write</returns>
        private static IParameter GetParameterToWrite(IConnectorEditor editor, long parameterId)
        {
            var connector = editor != null ? editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true) : null;

            return connector?.HostParameterSet.GetParameter(parameterId);
        }

        /// <summary>
        /// Gets the value element from the IDataElement of the parameter
        /// </summary>
        /// <param name="param">The parameter object</param>
        /// <returns>The value element</returns>
        private static IDataElement GetValueElement(IDataElement param)
        {
            var element = param.SubElements.Cast<IDataElement>().FirstOrDefault(elem => elem.VisibleName == ActualValue);
            if (!ParameterIsInvalid(element))
            {
                return element;
            }
            element = param.SubElements.Cast<IDataElement>().FirstOrDefault(elem => elem.VisibleName == DefaultValue);
            return !ParameterIsInvalid(element) ? element : null;
        }

        /// <summary>
        /// Checks if the parameter is null, or whether its value is null
        /// </summary>
        /// <param name="element">The element to check</param>
        /// <returns>True, if either of element or value is null, otherwise returns False</returns>
        private static bool ParameterIsInvalid(IDataElement element)
        {
            return element == null || string.IsNullOrEmpty(element.Value) || element.Value == "\"\"" || element.Value == "''";
        }

        /// <summary>
        /// Gets the parameter ID for an object
        /// </summary>
        /// <param name="objectId">Object ID</param>
        /// <returns>Parameter ID</returns>
        private static long GetParameterId(uint objectId)
        {
            return ObjectType | objectId << 8;
        }

        /// <summary>
        /// Gets the parameter ID for a sub-object
        /// </summary>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <returns>Parameter ID</returns>
        private static long GetParameterId(uint objectId, uint subObjectId)
        {
            return SubObjectType | (objectId << 8) | subObjectId;
        }

        /// <summary>
        /// Reads an object value.
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="subObject">Sub object param - to enable the method to read both Sub Object AND OBject values</param>
        /// <param name="valueRead">Value read</param>
        /// <returns>True, if successful, otherwise false</returns>
        private static bool ReadObjectValue(IConnectorEditor editor, uint objectId, uint subObjectId,
                                                   bool subObject, out string valueRead)
        {
            valueRead = string.Empty;

            var parameterId = subObject ? GetParameterId(objectId, subObjectId) : GetParameterId(objectId);
            var parameter = GetParameterToRead(editor, parameterId);
            if (parameter == null)
            {
                return false;
            }

            var valueElement = GetValueElement(parameter);
            if (valueElement == null)
            {
                return false;
            }

            valueRead = valueElement.Value.Replace("'", string.Empty);
            return true;
        }

        /// <summary>
        /// Reads an actual value of an object.
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="subObject">Sub object param - to enable the method to read both Sub Object AND OBject values</param>
        /// <param name="valueRead">Value read</param>
        /// <returns>True, if successful, otherwise false</returns>
        private static bool ReadActualValue(IConnectorEditor editor, uint objectId, uint subObjectId,
                                                   bool subObject, out string valueRead)
        {
            valueRead = string.Empty;
            var parameterId = subObject ? GetParameterId(objectId, subObjectId) : GetParameterId(objectId);
            var parameter = GetParameterToRead(editor, parameterId);
            var valueElement = parameter?.SubElements.Cast<IDataElement>().FirstOrDefault(elem => elem.VisibleName == ActualValue);

            if (valueElement == null)
            {
                return false;
            }

            valueRead = valueElement.Value.Replace("'", string.Empty);
            return true;
        }

        /// <summary>
        /// Writes a value to the localObjectDictionary element of the powerlink object 
        /// in the device editor
        /// </summary>
        /// <param name="editor">The device editor - (editor for the powerlink device)</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="subObjectId">Sub Object ID</param>
        /// <param name="subObject">Sub object param - to enable the method to write both Sub Object AND OBject values</param>
        /// <param name="valueToWrite">String containing object value</param>
        /// <returns>True, if successful, otherwise false</returns>
        private static bool WriteObjectValue(IConnectorEditor editor, uint objectId, uint subObjectId,
                                                    bool subObject, string valueToWrite)
        {
            var parameterId = subObject ? GetParameterId(objectId, subObjectId) : GetParameterId(objectId);
            var parameter = GetParameterToWrite(editor, parameterId);
            var valueElement = parameter?.SubElements.Cast<IDataElement>().FirstOrDefault(elem => elem.VisibleName == ActualValue);
            if (valueElement == null)
            {
                return false;
            }
            // PowerLink device definition does not take string as plain string
            valueElement.Value = '\'' + valueToWrite + '\'';

            return true;
        }

        /// <summary>
        /// Checks on a collection whether the connector data file exists based on the 
        /// node ID.
        /// </summary>
        /// <param name="collection">The device objects collection</param>
        /// <param name="nodeId">Node ID to search for</param>
        /// <returns>True if the node ID is found, otherwisr False</returns>
        private static bool ConnectorsContainsSlaveNodeId(System.Collections.IEnumerable collection, int nodeId)
        {
            foreach (var value in from IConnector conn in collection where conn.HostParameterSet.GetParameter(NodeIdParameter) != null select conn.HostParameterSet.GetParameter(NodeIdParameter).Value)
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    if (intValue == nodeId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if Device object is a Master (has both the PowerLink master and the modular head connector)
        /// </summary>
        /// <param name="device">The device object</param>
        /// <returns>True - if master, otherwise False</returns>
        private static bool DeviceIsMaster(IDeviceObject device)
        {
            if (device == null)
            {
                return false;
            }
            bool isMaster = false;
            bool isModularHead = false;
            foreach (IConnector conn in device.Connectors)
            {
                if (conn.ModuleType == 40000)
                {
                    isMaster = true;
                }
                if (conn.ModuleType == 257)
                {
                    isModularHead = true;
                }
            }
            return isModularHead && isMaster;
        }

        /// <summary>
        /// Gets the IEC data type from the parameter data element
        /// </summary>
        /// <param name="parameter">the data element parameter from which to fetch the data type</param>
        /// <returns>The IEC data type</returns>
        private static string GetIecDataType(IDataElement parameter)
        {
            var dataType = Utilities.ConvertToUInt(parameter.SubElements["DataType"].Value);
            return "std:" + DataTypeSupport.GetIecType(dataType);
        }

        /// <summary>
        /// Reloads the Master D in case there is a non-model based change detected
        /// </summary>
        /// <param name="connector"></param>
        private static void TriggerMasterReload(IConnector connector)
        {
            var masterDevice = APEEnvironment.DeviceManager.GetParent(connector);
            var editor = APEEnvironment.Engine.EditorManager.GetEditors(ProjectHandle, masterDevice.ObjectGuid);
            foreach (var ed in editor)
            {
                ed.Reload();
            }
        }
    }
}
