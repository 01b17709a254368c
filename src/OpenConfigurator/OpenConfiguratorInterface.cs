/*
 * Mirrors a CODESYS tree of POWERLINK master, slave and modular devices into the network model of
 * OpenConfiguratorCore, and wraps single core calls so their Result comes back as an ErrorCode. A
 * lazily created singleton holds the core handle and a map from device object GUID to the XDD/XDC
 * importer read for that device. Modular lookups answer only from that map: child creation takes
 * the head's interface id from it, and mapping builds skip modules that are not in it. Creation
 * paths follow one pattern: create the node or module, parse the description file, push features,
 * objects and parameters from it, then overlay values from the device's host parameter set; their
 * failures raise OpenConfiguratorCoreException, while most setters only return the code.
 * ReleaseOpenConfigurator removes every network and drops the singleton.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using _3S.CoDeSys;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.ObjectManagerUtilities;
using _3S.CoDeSys.Utilities;
using MelnoRio.Powerlink.OpenConfigurator.Exceptions;
using MelnoRio.Powerlink.Properties;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    public partial class OpenConfiguratorInterface
    {
        /// <summary>
        /// Shared instance, null until Instance is first read and again after
        /// ReleaseOpenConfigurator; the next read then builds a new object and runs the logging
        /// setup in the constructor again.
        /// </summary>
        private static OpenConfiguratorInterface coreInterfaceInstance;
        /// <summary>
        /// Id of the single configuration that CreateMasterNodeConfiguration creates for each
        /// network, gives the mapping setting and then makes active.
        /// </summary>
        private const string ConfigurationId = "all";
        /// <summary>
        /// Core handle, filled lazily by the Core property. Several methods read this field
        /// directly instead of the property, so they rely on an earlier call in the same session
        /// having set it.
        /// </summary>
        private OpenConfiguratorCore core;
        /// <summary>
        /// Description file importers keyed by the CODESYS object GUID of the slave, head or child
        /// device they were parsed for. GetModularDeviceInterface, GetModularDeviceId and
        /// GetModularDeviceXML answer only from this map, so a device that has no entry gets their
        /// default answers. RemoveNetwork and ReleaseOpenConfigurator clear the whole map.
        /// </summary>
        private Dictionary<Guid, XddFileImporter> importers;

        /// <summary>
        /// Sets the core's logging directory before anything else and throws
        /// OpenConfiguratorCoreException when that fails, so Instance never stores an object whose
        /// core logging setup failed. Reading Core here also fetches the core singleton.
        /// </summary>
        private OpenConfiguratorInterface()
        {
            var loggingResult = Core.InitEclipseLoggingPath(@"C:\Temp\Logging");
            if (!loggingResult.IsSuccessful())
            {
                var errorMsg = Resources.CannotInitLogging + loggingResult.GetErrorType();
                throw new OpenConfiguratorCoreException(errorMsg);
            }

            // The field has no initializer, so on a new object this branch runs and creates the
            // empty importer map.
            if (this.importers == null)
            {
                this.importers = new Dictionary<Guid, XddFileImporter>();
            }
        }

        /// <summary>
        /// Lazy accessor: the first read runs the constructor, which can throw and then leaves the
        /// field null; later reads return the stored object until ReleaseOpenConfigurator clears
        /// it.
        /// </summary>
        public static OpenConfiguratorInterface Instance => coreInterfaceInstance ?? (coreInterfaceInstance = new OpenConfiguratorInterface());

        /// <summary>
        /// Fetches OpenConfiguratorCore.GetInstance once and caches it; after
        /// ReleaseOpenConfigurator sets core to null, the next access fetches it again.
        /// </summary>
        private OpenConfiguratorCore Core => this.core ?? (this.core = OpenConfiguratorCore.GetInstance());

        /// <summary>
        /// Builds the managing node for the network derived from the master device. Steps run in a
        /// fixed order: reuse or create the network, create the node at MasterNodeId, parse the
        /// master's description file, create and activate the configuration with MN features and
        /// dynamic channels, write the file's objects, then copy timing, gateway and PRes settings
        /// from the device. Returns true or throws. The master's importer is used here but never
        /// stored in importers.
        /// </summary>
        public bool CreateMasterNode(string masterNodeName, IDeviceObject masterDeviceObject)
        {
            var coreNetworkId = NetworkId(masterDeviceObject);
            // A failed GetNetwork is taken to mean the network does not exist yet, so a second
            // master call for the same network reuses it instead of creating another.
            var networkResult = Core.GetNetwork(coreNetworkId, new Network());
            if (!networkResult.IsSuccessful())
            {
                networkResult = Core.CreateNetwork(coreNetworkId);
                if (!networkResult.IsSuccessful())
                {
                    var errorMsg = Resources.CouldNotCreateCoreNetwork + " " + networkResult.GetErrorType();
                    throw new OpenConfiguratorCoreException(errorMsg);
                }
            }

            networkResult = Core.CreateNode(coreNetworkId, ObjectDictionary.MasterNodeId, masterNodeName);
            if (!networkResult.IsSuccessful())
            {
                var errorMsg = Resources.CouldNotCreateMaster + networkResult.GetErrorType();
                throw new OpenConfiguratorCoreException(errorMsg);
            }

            // The importer must be non-null for the next call, which reads its wrapper without a
            // null test; a master with no XDD or XDC file therefore cannot complete this method.
            var fileImporter = PrepareImporter(masterDeviceObject);

            this.CreateMasterNodeConfiguration(coreNetworkId, masterDeviceObject, fileImporter);

            // WriteNodeElementsToOpenConfigurator returns early and creates nothing when this list
            // is null.
            var wrapperObjectsList = fileImporter.GetObjectList();

            this.WriteNodeElementsToOpenConfigurator(wrapperObjectsList, coreNetworkId, ObjectDictionary.MasterNodeId);

            // The setters from here on return error codes that this method does not inspect, so a
            // value the core rejects does not stop the method from returning true. Each device
            // value is cast to the width the setter takes.
            var asyncSlotTimeout = ObjectDictionary.GetAsyncSlotTimeout(masterDeviceObject);
            SetAsyncSlotTimeout(coreNetworkId, (uint)asyncSlotTimeout);

            var cycleTime = ObjectDictionary.GetCycleTime(masterDeviceObject);
            SetCycleTime(coreNetworkId, (uint)cycleTime);

            var asyncMtu = ObjectDictionary.GetAsyncMtu(masterDeviceObject);
            SetAsyncMtu(coreNetworkId, (ushort)asyncMtu);

            // The gateway goes through the sub-object setter, where a null value turns into an
            // empty string before it reaches the core.
            var defaultgateway = ObjectDictionary.GetDefaultGateway(masterDeviceObject);
            this.SetSubObjectActualValue(
                coreNetworkId,
                ObjectDictionary.MasterNodeId,
                ObjectDictionary.DefaultGatewayObjectId,
                (byte)ObjectDictionary.DefaultGatewaySubObjectId,
                defaultgateway);

            var prescaler = ObjectDictionary.GetPrescaler(masterDeviceObject);
            SetPrescaler(coreNetworkId, (ushort)prescaler);

            var lossOfSocTolerance = ObjectDictionary.GetLossOfSocTolerance(masterDeviceObject);
            SetLossOfSocToleranceValue(coreNetworkId, ObjectDictionary.MasterNodeId, (uint)lossOfSocTolerance);

            // Adds or removes the three MN assignments handled by SetTransmitPRes, depending on
            // the device flag.
            var transmitsPRes = ObjectDictionary.GetTransmitsPRes(masterDeviceObject);
            SetTransmitPRes(coreNetworkId, transmitsPRes);

            return true;
        }

        /// <summary>
        /// Pass-through to the core; a null actual value is sent as an empty string, so the core is
        /// never given null.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetObjectActualValue(string networkId, byte nodeId, uint objectId, string actualValue)
        {
            return Core.SetObjectActualValue(networkId, nodeId, objectId, actualValue ?? string.Empty).GetErrorType();
        }

        /// <summary>
        /// Same null-to-empty handling as SetObjectActualValue, addressing one sub-index of the
        /// object.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetSubObjectActualValue(string networkId, byte nodeId, uint objectId, byte subObjectId, string actualValue)
        {
            return Core.SetSubObjectActualValue(networkId, nodeId, objectId, subObjectId, actualValue ?? string.Empty).GetErrorType();
        }

        /// <summary>
        /// The out value comes straight from the core, so callers should test the returned code
        /// before using it.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode GetObjectActualValue(string networkId, byte nodeId, uint objectId, out string actualValue)
        {
            return Core.GetObjectActualValue(networkId, nodeId, objectId, out actualValue).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode GetSubObjectActualValue(string networkId, byte nodeId, uint objectId, byte subObjectId, out string actualValue)
        {
            return Core.GetSubObjectActualValue(networkId, nodeId, objectId, subObjectId, out actualValue).GetErrorType();
        }

        /// <summary>
        /// Asks the core where a mapped object or sub-object sits in the process image for the
        /// given direction and returns it in offset.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode GetMappingObjectProcessImageOffset(string networkId, byte nodeId, Direction dir, uint objectId, byte subObjectId, out uint offset)
        {
            return Core.GetMappingObjectProcessImageOffset(networkId, nodeId, dir, objectId, subObjectId, out offset).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode GetMappingParameterProcessImageOffset(string networkId, byte nodeId, Direction dir, string paramName, out uint offset)
        {
            return Core.GetMappingParameterProcessImageOffset(networkId, nodeId, dir, paramName, out offset).GetErrorType();
        }

        /// <summary>
        /// Translates a parameter name from the description file into the name the core now uses
        /// for it at that module position; CreateChildNode and SetParameterValue resolve names this
        /// way before writing values.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode GetModuleParameterCurrentName(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, string originalParamName, out string parameterName)
        {
            return Core.GetModuleParameterCurrentName(networkId, nodeId, interfaceId, moduleId, position, originalParamName, out parameterName).GetErrorType();
        }

        /// <summary>
        /// Tears the session down: each network the core reports is removed, the importer map is
        /// emptied and dropped, the core is disposed and both core and the singleton are cleared. A
        /// failing GetNetworkIds skips network removal, but the rest still runs. Afterwards
        /// importers on this object is null, so callers must get a new object through Instance.
        /// </summary>
        public void ReleaseOpenConfigurator()
        {
            var networkIdList = new StringCollection();
            if (Core.GetNetworkIds(networkIdList).IsSuccessful())
            {
                foreach (var networkId in networkIdList)
                {
                    Core.RemoveNetwork(networkId);
                }
            }

            this.importers.Clear();
            this.importers = null;
            Core.Dispose();
            core = null;
            coreInterfaceInstance = null;
        }

        /// <summary>
        /// Returns null when no importer is stored for the GUID, since TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public XddFileImporter GetFileImporter(Guid deviceObjectGuid)
        {
            XddFileImporter importer;
            this.importers.TryGetValue(deviceObjectGuid, out importer);
            return importer;
        }

        /// <summary>
        /// Parses the device's first additional file whose path has an xdd or xdc extension into a
        /// new XddFileImporter. LINQ is lazy and FirstOrDefault stops at the first match, so only
        /// that file's stream is opened. Returns null when the device or its DeviceInfo is null or
        /// no file matches. Each call parses the file again and so hands back a fresh wrapper.
        /// </summary>
        private XddFileImporter PrepareImporter(IDeviceObject deviceObject)
        {
            if (deviceObject?.DeviceInfo == null)
            {
                return null;
            }

            // Cast throws InvalidCastException for a non-null file reference that does not
            // implement IRepositoryFileReference2, if it is enumerated before the first match.
            var xddFileStream = deviceObject.DeviceInfo.AdditionalFiles.FileRefKeys
                .Select(key => deviceObject.DeviceInfo.AdditionalFiles[key])
                .Where(fileReference => fileReference != null)
                .Cast<IRepositoryFileReference2>()
                .Where(fileReference2 => this.HasXddOrXdcExtension(fileReference2.GetFilePath))
                .Select(fileReference2 => new
                {
                    Stream = fileReference2.OpenFileStream(),
                    StreamName = fileReference2.GetFilePath
                })
                .FirstOrDefault();

            // Null here means no file matched; an empty name cannot get this far because
            // HasXddOrXdcExtension rejects it.
            if (string.IsNullOrEmpty(xddFileStream?.StreamName))
            {
                return null;
            }

            var fileImporter = new XddFileImporter();
            // The stream is disposed once ReadXDDXDCToWrapper returns or throws.
            using (xddFileStream.Stream)
            {
                fileImporter.ReadXDDXDCToWrapper(xddFileStream.Stream, xddFileStream.StreamName);
            }

            return fileImporter;
        }

        /// <summary>
        /// Order matters: the configuration must exist before a setting can be added to it, and the
        /// setting is added before the configuration is made active. Each core failure throws. MN
        /// features and the master's dynamic channels are then written from the importer.
        /// </summary>
        private void CreateMasterNodeConfiguration(string networkId, IDeviceObject masterDeviceObject, XddFileImporter importer)
        {
            var configResult = Core.CreateConfiguration(networkId, ConfigurationId);
            if (!configResult.IsSuccessful())
            {
                var errorMsg = Resources.CouldNotCreateConfig + configResult.GetErrorType();
                throw new OpenConfiguratorCoreException(errorMsg);
            }

            // Reads the field directly; it is already set because Core was read for
            // CreateConfiguration just before.
            configResult = this.core.CreateConfigurationSetting(networkId, ConfigurationId, "GENERATE_MN_MAPPING_FOR_NODES", "");
            if (!configResult.IsSuccessful())
            {
                var errorMsg = Resources.CouldNotCreateConfigSettings + configResult.GetErrorType();
                throw new OpenConfiguratorCoreException(errorMsg);
            }

            configResult = this.core.SetActiveConfiguration(networkId, ConfigurationId);
            if (!configResult.IsSuccessful())
            {
                var errorMsg = Resources.CouldNotSetActiveConfig + configResult.GetErrorType();
                throw new OpenConfiguratorCoreException(errorMsg);
            }

            // First throws InvalidOperationException when the master has no connector with
            // ModuleType 40000.
            var hostParameterSet = masterDeviceObject.Connectors
                .Cast<IConnector>()
                .First(conn => conn.ModuleType == 40000)
                .HostParameterSet;

            var multiplexCycleLength = hostParameterSet.GetParameter(ObjectDictionary.NodeIdParameter).Value;

            // Set all MN specific features.
            this.SetMnFeatures(networkId, ObjectDictionary.MasterNodeId, importer);

            // Set dynamic channels.
            this.SetAllDynamicChannelsForMaster(networkId, importer);
        }

        /// <summary>
        /// Matches by substring of the lower-cased extension: "Device.XDD" gives ".xdd" and
        /// matches, and an extension such as ".xdcx" matches too. Null or empty paths give false.
        /// </summary>
        private bool HasXddOrXdcExtension(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            return Path.GetExtension(file).ToLowerInvariant().Contains("xdd") || Path.GetExtension(file).ToLowerInvariant().Contains("xdc");
        }

        /// <summary>
        /// Registers one controlled node from its device object. The node id comes from the 55555
        /// connector; a device that also has a 55557 connector is created as a modular head, which
        /// gets interfaces and ranges from its description and is enabled here. Then initial
        /// assignments, file objects, host-parameter values and the device's node options are
        /// written and the importer is stored under the device GUID. Returns false when no
        /// description file is found, after the node was already created in the core.
        /// </summary>
        public bool CreateSlaveNode(string networkId, IDeviceObject slaveDevice)
        {
            var nodeId = GetSlaveNodeId(slaveDevice);

            // Only its ModuleType is used later, to pick the same connector again in
            // SetActualValuesFromDdToOpenConfigurator; First throws when the device has no 55555
            // connector.
            var cnConnector = slaveDevice.Connectors.Cast<IConnector>()
                   .First(conn => conn.ModuleType == 55555);

            Result result;
            var isModuleHeader = slaveDevice.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == 55557);
            if (isModuleHeader)
            {
                result = Core.CreateModularHeadNode(networkId, nodeId, slaveDevice.MetaObject.Name);
            }
            else
            {
                result = Core.CreateNode(networkId, nodeId, slaveDevice.MetaObject.Name);
            }

            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotCreateNode + nodeId + Resources.Response + result.GetErrorType());
            }

            // The node already exists in the core at this point, so a false return below leaves a
            // node without features or objects.
            var fileImporter = this.PrepareImporter(slaveDevice);
            if (fileImporter == null)
            {
                return false;
            }

            this.SetCnFeatures(networkId, nodeId, fileImporter);
            if (isModuleHeader)
            {
                var wrapper = fileImporter.wrapper as ISO15745ProfileContainerModularHeadWrapper;
                foreach (var interfaceItem in wrapper.DeviceManagerModularHead.moduleManagement.interfaceList)
                {
                    // The addressing text goes through GetEnumValue, so an unknown text becomes
                    // the enum's undefined member or its default; Convert.ToUInt16 throws when
                    // maxModules does not fit a ushort.
                    result = Core.CreateInterface(networkId, nodeId, interfaceItem.uniqueID, interfaceItem.type, this.GetEnumValue<ModuleAddressing>(interfaceItem.moduleAddressing), Convert.ToUInt16(interfaceItem.maxModules), interfaceItem.unusedSlots, interfaceItem.multipleModules);
                    if (!result.IsSuccessful())
                    {
                        throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateNodeInterface, interfaceItem.uniqueID) + nodeId + Resources.Response + result.GetErrorType());
                    }
                }

                // Ranges come from the profile body of the communication profile, separate from
                // the interfaces above, and are attached by uniqueIDRef, so every interface they
                // name has to have been created in the first loop.
                foreach (var appLayers in ((Powerlink_MainImport.ProfileBody_CommunicationNetwork_Powerlink_Modular_Head)wrapper.ProfileCommunication.ProfileBody).Items.OfType<Powerlink_MainImport.t_ApplicationLayers_Modular_Head>())
                {
                    foreach (var interfaceItem in appLayers.moduleManagement.interfaceList)
                    {
                        foreach (var rangeItem in interfaceItem.rangeList)
                        {
                            // Reversed in place before BitConverter reads it: on a little-endian
                            // host {0x20, 0x00} becomes {0x00, 0x20} and reads as 0x2000. Since
                            // the wrapper array itself changes, this loop must run only once per
                            // wrapper.
                            if (rangeItem.baseIndex != null)
                            {
                                Array.Reverse(rangeItem.baseIndex);
                            }
                            else
                            {
                                // A null index becomes two zero bytes, so BitConverter has two
                                // bytes to read and the range starts at 0.
                                rangeItem.baseIndex = new byte[2];
                            }

                            if (rangeItem.maxIndex != null)
                            {
                                Array.Reverse(rangeItem.maxIndex);
                            }
                            else
                            {
                                rangeItem.maxIndex = new byte[2];
                            }

                            // Only the first byte of maxSubIndex is read, so it is not reversed; a
                            // null value becomes 0.
                            if (rangeItem.maxSubIndex == null)
                            {
                                rangeItem.maxSubIndex = new byte[1];
                            }

                            result = Core.CreateRange(networkId, nodeId, interfaceItem.uniqueIDRef, rangeItem.name, BitConverter.ToUInt16(rangeItem.baseIndex, 0), BitConverter.ToUInt16(rangeItem.maxIndex, 0), rangeItem.maxSubIndex[0], Convert.ToByte(rangeItem.sortStep), this.GetEnumValue<SortMode>(rangeItem.sortMode), this.GetEnumValue<SortNumber>(rangeItem.sortNumber), this.GetEnumValue<PDOMapping>(rangeItem.PDOmapping));
                            if (!result.IsSuccessful())
                            {
                                throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateNodeRange, rangeItem.name) + nodeId + Resources.Response + result.GetErrorType());
                            }
                        }
                    }
                }

                // Only modular heads are enabled here; SetEnabledDisabled later sets every node
                // from its Disable flag.
                result = Core.EnableNode(networkId, nodeId, true);
                if (!result.IsSuccessful())
                {
                    throw new OpenConfiguratorCoreException(Resources.CouldNotEnableNode + nodeId + Resources.Response + result.GetErrorType());
                }
            }

            // Each node gets these three assignments and each failure throws. They come before the
            // node type switch below, which only touches the passive and chained assignments.
            this.SetInitialNodeAssignment(networkId, nodeId, NodeAssignment.NodeExists);
            this.SetInitialNodeAssignment(networkId, nodeId, NodeAssignment.NodeIsCn);
            this.SetInitialNodeAssignment(networkId, nodeId, NodeAssignment.AsndTransmit);

            // File objects are written before host-parameter values, so values from the device's
            // parameter set are applied after the file's actual values for the same objects.
            var wrapperObjectsList = fileImporter.GetObjectList();
            this.WriteNodeElementsToOpenConfigurator(wrapperObjectsList, networkId, nodeId);
            this.SetActualValuesFromDdToOpenConfigurator(slaveDevice, networkId, nodeId, cnConnector.ModuleType);

            // The option setters below return codes that are not checked here.
            bool optionalNode = ObjectDictionary.GetOptionalNode(slaveDevice);
            this.SetOptionalNode(networkId, nodeId, optionalNode);

            bool resetInOperationalNode = ObjectDictionary.GetResetInOperationalNode(slaveDevice); 
            SetResetInOperationalNode(networkId, nodeId, resetInOperationalNode);

            bool autostartNode = ObjectDictionary.GetAutostartNode(slaveDevice);
            this.SetAutostartNode(networkId, nodeId, autostartNode);

            uint presTimeout = (uint)ObjectDictionary.GetPResTimeout(slaveDevice);
            this.SetPresTimeout(networkId, nodeId, presTimeout);

            // Node type index 1 clears both the passive and chained assignments, 2 makes the node
            // chained, 3 makes it passive; any other value leaves the assignments from above as
            // they are.
            var index = ObjectDictionary.GetNodeTypeIndex(slaveDevice);
            switch (index)
            {
                case 1:
                    SetNormalNode(networkId, nodeId);
                    break;
                case 2:
                    SetChained(networkId, nodeId);
                    break;
                case 3:
                    SetAsynconly(networkId, nodeId);
                    break;
            }

            // Dictionary.Add throws ArgumentException when an importer is already stored for this
            // GUID, so a slave has to be removed through RemoveNode before it is created again.
            this.importers.Add(slaveDevice.MetaObject.ObjectGuid, fileImporter);
            return true;
        }

        /// <summary>
        /// Adds a module of a modular head to the head's core node. The interface id comes from the
        /// head's stored importer or "IF1", position and address from the child's 55556 connector,
        /// and limits, templates, parameters, groups and objects from the child's description file.
        /// Returns false when no head is found, when there is no description file, or when the
        /// first application process entry is null; in that last case the module already exists.
        /// Ends by storing the importer if absent and evaluating parameter conditions.
        /// </summary>
        public bool CreateChildNode(string networkId, IDeviceObject childDevice)
        {
            var headDevice = this.GetHeadDevice(childDevice);
            if (headDevice == null)
            {
                return false;
            }

            var parentInterface = this.GetModularDeviceInterface(headDevice);
            // The child's device object is fetched through MetaObject.Object, and First throws
            // when it has no 55556 connector.
            var parentConnector = ((IDeviceObject)childDevice.MetaObject.Object).Connectors.Cast<IConnector>()
                .First(conn => conn.ModuleType == 55556);
            var parentNodeId = GetSlaveNodeId(headDevice);

            var fileImporter = this.PrepareImporter(childDevice);
            if (fileImporter == null)
            {
                return false;
            }

            var wrapper = fileImporter.wrapper as ISO15745ProfileContainerModularChildWrapper;
            // Prefixing "0" lets an empty value parse as 0, while "3" becomes "03" and still
            // parses as 3; a value above 65535 throws OverflowException.
            var position = Convert.ToUInt16("0" + parentConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);

            var moduleInterface = wrapper.DeviceManagerModularChild.moduleManagement.Item;
            var childModuleId = moduleInterface.childID;
            // Only the first entry of moduleTypeList supplies the module type; the position,
            // address and count limits come from the child's module interface.
            var result = Core.CreateModule(networkId, parentNodeId, parentInterface, childModuleId, position, Convert.ToUInt16("0" + parentConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDeviceAddressParameterId).Value), moduleInterface.moduleTypeList.First().type, childDevice.MetaObject.Name, this.GetEnumValue<ModuleAddressing>(moduleInterface.moduleAddressing), Convert.ToUInt16(moduleInterface.minPosition), Convert.ToUInt16(moduleInterface.maxPosition), Convert.ToUInt16(moduleInterface.minAddress), Convert.ToUInt16(moduleInterface.maxAddress), Convert.ToUInt16(moduleInterface.maxCount));

            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModule, childModuleId) + parentNodeId + Resources.Response + result.GetErrorType());
            }

            // A null first entry ends the method with the module created but without parameters or
            // objects; indexing throws when the collection is empty.
            if (wrapper.ApplicationProcessModularChild[0] == null)
            {
                return false;
            }

            if (wrapper.ApplicationProcessModularChild[0].templateList.parameterTemplate != null)
            {
                foreach (var template in wrapper.ApplicationProcessModularChild[0].templateList.parameterTemplate)
                {
                    // The file text "const" is renamed "constant" before the case-insensitive enum
                    // parse; any other text is passed on as is. Templates are created with the
                    // flag true, plain parameters below with false.
                    var accessType = template.access.ToString() == "const" ? "constant" : template.access.ToString();
                    result = Core.CreateParameter(networkId, parentNodeId, template.uniqueID, this.GetEnumValue<ParameterAccess>(accessType), this.GetEnumValue<IEC_Datatype>(template.ItemElementName), true, parentInterface, childModuleId, position);
                    if (!result.IsSuccessful())
                    {
                        throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameter, template.uniqueID) + childModuleId + Resources.Response + result.GetErrorType());
                    }
                }
            }

            var currentModuleParameter = string.Empty;
            if (wrapper.ApplicationProcessModularChild[0].parameterList != null)
            {
                foreach (var parameter in wrapper.ApplicationProcessModularChild[0].parameterList)
                {
                    var accessType = parameter.access.ToString() == "const" ? "constant" : parameter.access.ToString();

                    // A parameter without templateIDRef carries its own data type, taken from its
                    // first Items1ElementName entry; one with a template reference is created from
                    // that template.
                    if (string.IsNullOrEmpty(parameter.templateIDRef))
                    {
                        result = Core.CreateParameter(networkId, parentNodeId, parameter.uniqueID, this.GetEnumValue<ParameterAccess>(accessType), this.GetEnumValue<IEC_Datatype>(parameter.Items1ElementName[0]), false, parentInterface, childModuleId, position);
                    }
                    else
                    {
                        result = Core.CreateParameter(networkId, parentNodeId, parameter.uniqueID, this.GetEnumValue<ParameterAccess>(accessType), parameter.templateIDRef, parentInterface, childModuleId, position);
                    }

                    if (!result.IsSuccessful())
                    {
                        throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameter, parameter.uniqueID) + childModuleId + Resources.Response + result.GetErrorType());
                    }

                    // The default value is written to the name the core reports for this module
                    // position, not to the file's uniqueID, so it reaches the parameter just
                    // created for this module instance.
                    if (parameter.defaultValue != null)
                    {
                        result = Core.GetModuleParameterCurrentName(networkId, parentNodeId, parentInterface, childModuleId, position, parameter.uniqueID, out currentModuleParameter);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameter, parameter.uniqueID) + childModuleId + Resources.Response + result.GetErrorType());
                        }

                        result = Core.SetParameterDefaultValue(networkId, parentNodeId, currentModuleParameter, parameter.defaultValue.value);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameter, parameter.uniqueID) + childModuleId + Resources.Response + result.GetErrorType());
                        }
                    }
                }
            }

            // Top-level groups are created with a null parent; CreateParameterGroup recurses into
            // nested groups itself.
            if (wrapper.ApplicationProcessModularChild[0].parameterGroupList != null)
            {
                foreach (var parGr in wrapper.ApplicationProcessModularChild[0].parameterGroupList)
                {
                    this.CreateParameterGroup(parGr, null, networkId, parentNodeId, parentInterface, childModuleId, position);
                }
            }

            // Only application layer extension items carry module objects; other item types in the
            // profile body are skipped.
            foreach (var applicationLayers in ((Powerlink_MainImport.ProfileBody_CommunicationNetwork_Powerlink_Modular_Child)wrapper.ProfileCommunication.ProfileBody).Items.Where(item => item is Powerlink_MainImport.t_ApplicationLayers_Extension).Cast<Powerlink_MainImport.t_ApplicationLayers_Extension>())
            {
                if (applicationLayers.ObjectList.Object != null)
                {
                    foreach (var wrapperObject in applicationLayers.ObjectList.Object)
                    {
                        uint index;
                        if (wrapperObject.index == null)
                        {
                            index = 0;
                        }
                        else
                        {
                            // Reversed in place before reading; CreateModularNodesMappings later
                            // reads this stored wrapper's index without reversing and relies on
                            // the bytes already being in this order. A null index creates object
                            // 0.
                            Array.Reverse(wrapperObject.index);
                            index = BitConverter.ToUInt16(wrapperObject.index, 0);
                        }

                        // A null data type stays 0, which GetEnumValue parses from "0" as the
                        // numeric enum value 0.
                        ushort objectPlkDataType = 0;
                        if (wrapperObject.dataType != null)
                        {
                            Array.Reverse(wrapperObject.dataType);
                            objectPlkDataType = BitConverter.ToUInt16(wrapperObject.dataType, 0);
                        }

                        // Null default value, actual value and range selector are sent as empty
                        // strings.
                        result = Core.CreateModuleObject(networkId, parentNodeId, parentInterface, childModuleId, position, index, this.GetEnumValue<ObjectType>(wrapperObject.objectType), wrapperObject.name, this.GetEnumValue<PlkDataType>(objectPlkDataType), this.ConvertAccessType(wrapperObject.accessType), this.ConvertPdoMapping(wrapperObject.PDOmapping), wrapperObject.defaultValue ?? string.Empty, wrapperObject.actualValue ?? string.Empty, wrapperObject.rangeSelector ?? string.Empty);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                        }

                        uint currModObject = 0;
                        var objectSubIndex = 0;
                        // Sub-index -1 asks for the object itself; limits are then written at
                        // currModObject, the index the core reports for this module object, rather
                        // than at the file index.
                        result = Core.GetModuleObjectCurrentIndex(networkId, parentNodeId, parentInterface, childModuleId, position, index, -1, ref currModObject, ref objectSubIndex);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                        }

                        // Set the low and high limit
                        result = Core.SetObjectLimits(networkId, parentNodeId, currModObject, wrapperObject.lowLimit ?? string.Empty, wrapperObject.highLimit ?? string.Empty);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                        }

                        // A null SubObject array counts as empty.
                        foreach (var subObject in wrapperObject.SubObject ?? Enumerable.Empty<Powerlink_MainImport.t_Object_ExtensionSubObject>())
                        {
                            ushort subObjectPlkDataType = 0;
                            if (subObject.dataType != null)
                            {
                                Array.Reverse(subObject.dataType);
                                subObjectPlkDataType = BitConverter.ToUInt16(subObject.dataType, 0);
                            }

                            // Sub-objects without uniqueIDRef are plain values created with their
                            // own limits; those with uniqueIDRef are linked to a module parameter
                            // and get no limits here. Only the first subIndex byte is used,
                            // without reversing.
                            if (string.IsNullOrEmpty(subObject.uniqueIDRef))
                            {
                                result = Core.CreateModuleSubObject(networkId, parentNodeId, parentInterface, childModuleId, position, index, subObject.subIndex[0], this.GetEnumValue<ObjectType>(subObject.objectType), subObject.name ?? string.Empty, this.GetEnumValue<PlkDataType>(subObjectPlkDataType), this.ConvertAccessType(subObject.accessType), this.ConvertPdoMapping(subObject.PDOmapping), subObject.defaultValue ?? string.Empty, subObject.actualValue ?? string.Empty);
                                if (!result.IsSuccessful())
                                {
                                    throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                                }

                                uint currModSubObject = 0;
                                // objectSubIndex is overwritten by this call, and the value it
                                // returns, not subIndex[0], addresses the limits below;
                                // Convert.ToByte throws when that sub-index exceeds 255.
                                result = Core.GetModuleObjectCurrentIndex(networkId, parentNodeId, parentInterface, childModuleId, position, index, subObject.subIndex[0], ref currModSubObject, ref objectSubIndex);
                                if (!result.IsSuccessful())
                                {
                                    throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                                }

                                result = Core.SetSubObjectLimits(networkId, parentNodeId, currModSubObject, Convert.ToByte(objectSubIndex), subObject.lowLimit ?? string.Empty, subObject.highLimit ?? string.Empty);
                                if (!result.IsSuccessful())
                                {
                                    throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                                }
                            }
                            else
                            {
                                result = Core.CreateModuleParameterSubObject(networkId, parentNodeId, parentInterface, childModuleId, position, index, subObject.subIndex[0], this.GetEnumValue<ObjectType>(subObject.objectType), subObject.name ?? string.Empty, this.GetEnumValue<PlkDataType>(subObjectPlkDataType), this.ConvertAccessType(subObject.accessType), this.ConvertPdoMapping(subObject.PDOmapping), subObject.uniqueIDRef, subObject.defaultValue ?? string.Empty, subObject.actualValue ?? string.Empty);
                                if (!result.IsSuccessful())
                                {
                                    throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateModuleObject, wrapperObject.name) + childModuleId + Resources.Response + result.GetErrorType());
                                }
                            }
                        }
                    }
                }
            }

            // Keyed by the child's own GUID, not the head's. An importer stored earlier for this
            // GUID is kept, so later lookups keep using the first wrapper parsed for this child.
            if (!this.importers.ContainsKey(childDevice.MetaObject.ObjectGuid))
            {
                this.importers.Add(childDevice.MetaObject.ObjectGuid, fileImporter);
            }

            EvaluateParametersCondition(childDevice.MetaObject.ObjectGuid, true);

            return true;
        }

        /// <summary>
        /// Creates one parameter group and then, depth first, its parameter references and
        /// subgroups. One of three core overloads is chosen: no parent and no condition; a parent
        /// but no condition, passing the group's bit offset; or a condition, passing the parent id
        /// or an empty string. Each failure throws, so a group is fully created only when its whole
        /// subtree was.
        /// </summary>
        private void CreateParameterGroup(Powerlink_MainImport.t_parameterGroup parGr, Powerlink_MainImport.t_parameterGroup parentGroup, string networkId, byte nodeId, string interfaceId, string moduleId, ushort modulePosition)
        {
            Result result;
            if (parentGroup == null && string.IsNullOrEmpty(parGr.conditionalUniqueIDRef))
            {
                result = Core.CreateParameterGroup(networkId, nodeId, parGr.uniqueID, interfaceId, moduleId, modulePosition);
            }
            else if (parentGroup != null && string.IsNullOrEmpty(parGr.conditionalUniqueIDRef))
            {
                // bitOffset goes through ConvertToUInt and is then truncated to ushort by the
                // cast.
                result = Core.CreateParameterGroup(networkId, nodeId, parGr.uniqueID, parentGroup.uniqueID, (ushort)parGr.bitOffset.ConvertToUInt(), interfaceId, moduleId, modulePosition);
            }
            else
            {
                result = Core.CreateParameterGroup(networkId, nodeId, parGr.uniqueID, parentGroup?.uniqueID ?? string.Empty, parGr.conditionalUniqueIDRef, parGr.conditionalValue ?? string.Empty, (ushort)parGr.bitOffset.ConvertToUInt(), interfaceId, moduleId, modulePosition);
            }

            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameterGroup, parGr.uniqueID) + moduleId + Resources.Response + result.GetErrorType());
            }

            if (parGr.Items1 != null)
            {
                // Items are handled in file order: a parameter reference is attached to this
                // group, and any other item is treated as a subgroup and created with this group
                // as its parent.
                foreach (var itemParam in parGr.Items1)
                {
                    if (itemParam is Powerlink_MainImport.t_parameterGroupParameterRef)
                    {
                        var itemParamGroup = itemParam as Powerlink_MainImport.t_parameterGroupParameterRef;
                        // A null actual value on the reference is sent as an empty string;
                        // Convert.ToUInt16 throws when bitOffset does not fit a ushort.
                        result = Core.CreateParameterReference(networkId, nodeId, parGr.uniqueID, itemParamGroup.uniqueIDRef, itemParamGroup.actualValue != null ? itemParamGroup.actualValue : string.Empty, Convert.ToUInt16(itemParamGroup.bitOffset), interfaceId, moduleId, modulePosition);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotCreateParameterGroup, parGr.uniqueID) + moduleId + Resources.Response + result.GetErrorType());
                        }
                    }
                    else
                    {
                        this.CreateParameterGroup(itemParam as Powerlink_MainImport.t_parameterGroup, parGr, networkId, nodeId, interfaceId, moduleId, modulePosition);
                    }
                }
            }
        }

        /// <summary>
        /// Parses value's text into enum T, ignoring case. On failure it tries a member named
        /// "undefined" and otherwise returns default(T). Enum.TryParse also accepts numbers, so a
        /// ushort 7 parses from "7" to the value 7 even when no member has that value. Null input
        /// becomes an empty string, which never parses and so lands on the fallbacks.
        /// </summary>
        private T GetEnumValue<T>(object value) where T : struct
        {
            if (!Enum.TryParse(value == null ? string.Empty : value.ToString(), true, out T particularResult))
            {
                if (!Enum.TryParse("undefined", true, out particularResult))
                {
                   particularResult = default(T);
                }
            }

            return particularResult;
        }

        /// <summary>
        /// Removes a module after removing, by recursive calls, every device GetAllChildNodes finds
        /// below it. The child id comes from a freshly parsed description file, not the stored
        /// importer, so the file must still be readable; a null from PrepareImporter makes the
        /// wrapper access throw. The RemoveModule result is ignored, and removing the importer
        /// entry does nothing when there is none.
        /// </summary>
        public void RemoveChildNode(string networkId, IDeviceObject childDevice)
        {
            var headDevice = this.GetHeadDevice(childDevice);
            if (headDevice == null)
            {
                return;
            }

            foreach (var child in this.GetAllChildNodes(childDevice.MetaObject.ObjectGuid))
            {
                this.RemoveChildNode(networkId, child);
            }

            var parentInterface = this.GetModularDeviceInterface(headDevice);
            var parentConnector = ((IDeviceObject)childDevice.MetaObject.Object).Connectors.Cast<IConnector>()
                .First(conn => conn.ModuleType == 55556);
            var parentNodeId = GetSlaveNodeId(headDevice);

            var wrapper = this.PrepareImporter(childDevice).wrapper as ISO15745ProfileContainerModularChildWrapper;
            var position = Convert.ToUInt16("0" + parentConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);

            var moduleInterface = wrapper.DeviceManagerModularChild.moduleManagement.Item;
            var childModuleId = moduleInterface.childID;
            Core.RemoveModule(networkId, parentNodeId, parentInterface, childModuleId, position);
            this.importers.Remove(childDevice.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Writes the MN feature set for the node: DLL MN feature on, MN multiplex off, PRes
        /// chaining from the file when given, then the cycle-time limits from the file with
        /// fallbacks; 4294967295 is the largest uint. Granularity has no fallback, so for a file
        /// without NMTCycleTimeGranularity the preset NullReference result from
        /// SetGeneralFeatureValue is what gets tested. Each failed step throws.
        /// </summary>
        private void SetMnFeatures(string networkId, byte nodeId, XddFileImporter importer)
        {
            var mnFeaturesList = importer.wrapper.GetMNFeaturesParamData();
            var generalFeaturesList = importer.wrapper.GetGeneralFeaturesParamData();

            // Enable the DLL MN feature
            var result = Core.SetFeatureValue(networkId, nodeId, GeneralFeatureEnum.DLLFeatureMN, "true");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllFeatureMN + result.GetErrorType());
            }

            // Disable DLLMNFeatureMultiplex
            result = Core.SetFeatureValue(networkId, nodeId, MNFeatureEnum.DLLMNFeatureMultiplex, "false");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllFeatureMultiplex + result.GetErrorType());
            }

            // Set the DLLMNPResChaining value, if it is defined in the device description file.
            var pResChainingParameter =
                mnFeaturesList.FirstOrDefault(feature => feature.ParamName == "DLLMNPResChaining");
            if (pResChainingParameter != null)
            {
                var defaultVal = pResChainingParameter.DefaultValue;
                result = Core.SetFeatureValue(networkId, nodeId, MNFeatureEnum.DLLMNPResChaining, defaultVal);
                if (!result.IsSuccessful())
                {
                    throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllMnPRes + result.GetErrorType());
                }
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeMin", GeneralFeatureEnum.NMTCycleTimeMin, "400");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtcycleTimeMin + result.GetErrorType());
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeMax", GeneralFeatureEnum.NMTCycleTimeMax, "4294967295");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtCycleTimeMax + result.GetErrorType());
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeGranularity", GeneralFeatureEnum.NMTCycleTimeGranularity);
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtCycleTimeGranularity + result.GetErrorType());
            }
        }

        /// <summary>
        /// Takes the first general feature whose ParamName matches and writes its DefaultValue;
        /// otherwise writes defaultValue when it is non-empty. When neither applies the core is not
        /// called and the preset NullReference result goes back to the caller. Example: no
        /// NMTCycleTimeMin in the file with fallback "400" writes "400".
        /// </summary>
        private Result SetGeneralFeatureValue(string networkId, byte nodeId, IEnumerable<ParameterData> generalFeaturesList, string paramName, GeneralFeatureEnum featureId, string defaultValue = null)
        {
            var result = new Result(global::ErrorCode.NullReference);
            var parameter = generalFeaturesList.FirstOrDefault(feature => feature.ParamName == paramName);
            if (parameter != null)
            {
                var parameterVal = parameter.DefaultValue;
                result = Core.SetFeatureValue(networkId, nodeId, featureId, parameterVal);
            }
            else if (!string.IsNullOrEmpty(defaultValue))
            {
                result = Core.SetFeatureValue(networkId, nodeId, featureId, defaultValue);
            }

            return result;
        }

        /// <summary>
        /// Same sequence as SetMnFeatures for a controlled node: DLL CN feature on, CN multiplex
        /// off, CN PRes chaining from the file when given, then the three cycle-time features with
        /// the same fallbacks.
        /// </summary>
        private void SetCnFeatures(string networkId, byte nodeId, XddFileImporter importer)
        {
            var cnFeaturesList = importer.wrapper.GetCNFeaturesParamData();
            var generalFeaturesList = importer.wrapper.GetGeneralFeaturesParamData();

            var result = Core.SetFeatureValue(networkId, nodeId, GeneralFeatureEnum.DLLFeatureCN, "true");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllFeatureCn + result.GetErrorType());
            }

            result = Core.SetFeatureValue(networkId, nodeId, CNFeatureEnum.DLLCNFeatureMultiplex, "false");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllCnFeatureMultiplex + result.GetErrorType());
            }

            // ParamName is matched exactly and case-sensitively.
            var pResChainingParameter = cnFeaturesList.FirstOrDefault(feature => feature.ParamName == "DLLCNPResChaining");
            if (pResChainingParameter != null)
            {
                var featureValue = pResChainingParameter.DefaultValue;
                result = Core.SetFeatureValue(networkId, nodeId, CNFeatureEnum.DLLCNPResChaining, featureValue);
                if (!result.IsSuccessful())
                {
                    throw new OpenConfiguratorCoreException(Resources.CouldNotSetDllMnPRes + result.GetErrorType());
                }
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeMin", GeneralFeatureEnum.NMTCycleTimeMin, "400");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtcycleTimeMin + result.GetErrorType());
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeMax", GeneralFeatureEnum.NMTCycleTimeMax, "4294967295");
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtCycleTimeMax + result.GetErrorType());
            }

            result = this.SetGeneralFeatureValue(networkId, nodeId, generalFeaturesList, "NMTCycleTimeGranularity", GeneralFeatureEnum.NMTCycleTimeGranularity);
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.CouldNotSetNmtCycleTimeGranularity + result.GetErrorType());
            }
        }

        /// <summary>
        /// Moves the node id in the core only; device objects and the GUID-keyed importer map stay
        /// as they are.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetNodeId(string networkId, byte oldNodeId, byte nodeId)
        {
            return Core.SetNodeId(networkId, oldNodeId, nodeId).GetErrorType();
        }

        /// <summary>
        /// Always targets MasterNodeId.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetAsyncSlotTimeout(string networkId, uint slotTimeout)
        {
            return Core.SetAsyncSlotTimeout(networkId, ObjectDictionary.MasterNodeId, slotTimeout).GetErrorType();
        }

        /// <summary>
        /// Cycle time, async MTU and prescaler take only the network id, with no node id.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetCycleTime(string networkId, uint cycleTime)
        {
            return Core.SetCycleTime(networkId, cycleTime).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode SetAsyncMtu(string networkId, ushort asyncMtu)
        {
            return Core.SetAsyncMtu(networkId, asyncMtu).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode SetPrescaler(string networkId, ushort prescaler)
        {
            return Core.SetPrescaler(networkId, prescaler).GetErrorType();
        }

        /// <summary>
        /// Set and Get both go to the core's PResTimeOut methods for the given node.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetPresTimeout(string networkId, byte nodeId, uint presTimeout)
        {
            return Core.SetPResTimeOut(networkId, nodeId, presTimeout).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode GetPresTimeout(string networkId, byte nodeId, out uint presTimeout)
        {
            return Core.GetPResTimeOut(networkId, nodeId, out presTimeout).GetErrorType();
        }

        /// <summary>
        /// CreateMasterNode calls this for the master, but any node id is accepted.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetLossOfSocToleranceValue(string networkId, byte nodeId, uint lossValue)
        {
            var result = Core.SetLossOfSocTolerance(networkId, nodeId, lossValue);
            return result.GetErrorType();
        }

        /// <summary>
        /// Both go through SetNodeAssignment, which first removes the passive and chained
        /// assignments, so a node holds at most one of the two after either call.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetAsynconly(string networkId, byte nodeId)
        {
            return this.SetNodeAssignment(NodeAssignment.NodeIsCnPassive, networkId, nodeId);
        }

        public OpenConfigurator.Exceptions.ErrorCode SetChained(string networkId, byte nodeId)
        {
            return this.SetNodeAssignment(NodeAssignment.NodeChainedIsCn, networkId, nodeId);
        }

        /// <summary>
        /// Autostart and reset-in-operational each toggle one assignment: true adds it, false
        /// removes it.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetAutostartNode(string networkId, byte nodeId, bool autostart)
        {
            Result result;
            if (autostart)
            {
                result = Core.AddNodeAssignment(networkId, nodeId, NodeAssignment.StartNode);
            }
            else
            {
                result = Core.RemoveNodeAssignment(networkId, nodeId, NodeAssignment.StartNode);
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Checks nodes in order and stops at the first one holding NodeChainedIsCn, returning
        /// Success with true, or at the first failed lookup, returning that code with false. An
        /// empty list gives Success and false.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode CheckForAnyNodeChained(string networkId, IEnumerable<byte> nodeIdList, out bool chainedSlave)
        {
            chainedSlave = false;
            foreach (var nodeId in nodeIdList)
            {
                var nodeAssignments = new AssignmentCollection();
                var result = Core.GetNodeAssignment(networkId, nodeId, nodeAssignments);
                if (!result.IsSuccessful())
                {
                    return result.GetErrorType();
                }

                if (nodeAssignments.Cast<NodeAssignment>().Contains(NodeAssignment.NodeChainedIsCn))
                {
                    chainedSlave = true;
                    return ErrorCode.Success;
                }
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// chainedSlave is false on each error path, so a caller that ignores the code, as
        /// CreateModularNodesMappings does, treats a node whose assignments cannot be read as not
        /// chained.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode NodeIsChained(string networkId, byte nodeId, out bool chainedSlave)
        {
            var nodeAssignments = new AssignmentCollection();
            chainedSlave = false;
            var result = Core.GetNodeAssignment(networkId, nodeId, nodeAssignments);
            if (!result.IsSuccessful())
            {
                return result.GetErrorType();
            }

            if (nodeAssignments.Cast<NodeAssignment>().Contains(NodeAssignment.NodeChainedIsCn))
            {
                chainedSlave = true;
                return ErrorCode.Success;
            }

            return ErrorCode.Success;
        }

        public OpenConfigurator.Exceptions.ErrorCode SetResetInOperationalNode(string networkId, byte nodeId, bool set)
        {
            Result result;
            if (set)
            {
                result = Core.AddNodeAssignment(networkId, nodeId, NodeAssignment.ResetNodeAtStationWake);
            }
            else
            {
                result = Core.RemoveNodeAssignment(networkId, nodeId, NodeAssignment.ResetNodeAtStationWake);
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Adds or removes three MN assignments in a fixed order; each step runs only if the one
        /// before succeeded, and the returned code is that of the first failure or of the last
        /// step.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetTransmitPRes(string networkId, bool set)
        {
            Result result;
            if (set)
            {
                result = Core.AddNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.NmtGsInitialisation);
                result = result.IsSuccessful() ? Core.AddNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.NodeExists) : result;
                result = result.IsSuccessful() ? Core.AddNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.AsndTransmit) : result;
            }
            else
            {
                result = Core.RemoveNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.NmtGsInitialisation);
                result = result.IsSuccessful() ? Core.RemoveNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.NodeExists) : result;
                result = result.IsSuccessful() ? Core.RemoveNodeAssignment(networkId, ObjectDictionary.MasterNodeId, NodeAssignment.AsndTransmit) : result;
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Removes the passive and chained assignments and adds nothing.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetNormalNode(string networkId, byte nodeId)
        {
            return this.SetNodeAssignment(null, networkId, nodeId);
        }

        /// <summary>
        /// Inverted sense: an optional node is one without NodeIsMandatory, so true removes that
        /// assignment and false adds it.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode SetOptionalNode(string networkId, byte nodeId, bool optional)
        {
            Result result;
            if (optional)
            {
                result = Core.RemoveNodeAssignment(networkId, nodeId, NodeAssignment.NodeIsMandatory);
            }
            else
            {
                result = Core.AddNodeAssignment(networkId, nodeId, NodeAssignment.NodeIsMandatory);
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Returns the uniqueID of the first interface in the head's stored description, or "IF1"
        /// when nothing is stored for the head's GUID. The stored wrapper must be a modular head
        /// wrapper, since the as cast would otherwise give null and the member access would throw.
        /// </summary>
        public string GetModularDeviceInterface(IDeviceObject headNode)
        {
            XddFileImporter fileImporter;
            var defaultValue = "IF1";
            if (this.importers.TryGetValue(headNode.MetaObject.ObjectGuid, out fileImporter))
            {
                return (fileImporter.wrapper as ISO15745ProfileContainerModularHeadWrapper).DeviceManagerModularHead.moduleManagement.interfaceList.First().uniqueID;
            }

            return defaultValue;
        }

        /// <summary>
        /// childID of the stored child description, or an empty string when none is stored;
        /// CreateModularNodesMappings skips children for which this is empty.
        /// </summary>
        public string GetModularDeviceId(IDeviceObject childNode)
        {
            XddFileImporter fileImporter;
            var defaultValue = string.Empty;
            if (this.importers.TryGetValue(childNode.MetaObject.ObjectGuid, out fileImporter))
            {
                return (fileImporter.wrapper as ISO15745ProfileContainerModularChildWrapper).DeviceManagerModularChild.moduleManagement.Item.childID;
            }

            return defaultValue;
        }

        /// <summary>
        /// Stored child wrapper, or null when nothing is stored or the stored wrapper is of another
        /// type.
        /// </summary>
        private ISO15745ProfileContainerModularChildWrapper GetModularDeviceXML(IDeviceObject childNode)
        {
            XddFileImporter fileImporter;
            ISO15745ProfileContainerModularChildWrapper defaultValue = null;
            if (this.importers.TryGetValue(childNode.MetaObject.ObjectGuid, out fileImporter))
            {
                return fileImporter.wrapper as ISO15745ProfileContainerModularChildWrapper;
            }

            return defaultValue;
        }

        /// <summary>
        /// Copies enable flags from the project into the core: each device under the master's 40000
        /// connector is enabled unless disabled in the project, and each module below a modular
        /// head is enabled by its position the same way. Core results are not checked.
        /// </summary>
        public void SetEnabledDisabled(string networkId, IDeviceObject master)
        {
            var connectorBusAdapter = master.Connectors.Cast<IConnector>()
                .First(conn => conn.ModuleType == 40000);

            foreach (var child in APEEnvironment.DeviceManager.GetChildDevices(connectorBusAdapter))
            {
                var childDevice = child.Object as IDeviceObject;
                var nodeId = GetSlaveNodeId(childDevice);
                Core.EnableNode(networkId, nodeId, !childDevice.Disable);

                var childSubChannel = childDevice.Connectors.Cast<IConnector>()
                    .FirstOrDefault(conn => conn.ModuleType == 55557);

                if (childSubChannel != null)
                {
                    // The device owning the 55557 connector is childDevice itself, so its
                    // interface and node id are the head's.
                    var parentInterface = this.GetModularDeviceInterface(childSubChannel.GetDeviceObject());
                    foreach (var subchild in this.GetAllChildNodes(childSubChannel.GetDeviceObject().MetaObject.ObjectGuid))
                    {
                        var subChildId = this.GetModularDeviceId(subchild);

                        var subChildConnector = ((IDeviceObject)subchild.MetaObject.Object).Connectors.Cast<IConnector>()
                                .First(conn => conn.ModuleType == 55556);
                        // Read as in CreateChildNode, so it addresses the same module instance in
                        // the core.
                        var position = Convert.ToUInt16("0" + subChildConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);
                        Core.EnableModule(networkId, nodeId, parentInterface, subChildId, position, !subchild.Disable);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the mapping of every enabled modular head from its enabled modules. Output
        /// channels 0 to 255 and input channel 0 of the head are cleared first; then modules are
        /// visited by position and each of their RPDO or TPDO sub-objects with non-zero size is
        /// appended, RPDO entries to output channels with 256 positions each and TPDO entries to
        /// input channel 0. Modules without a stored importer or child id are skipped, so they must
        /// have gone through CreateChildNode.
        /// </summary>
        public void CreateModularNodesMappings(string networkId, IDeviceObject master)
        {
            var connectorBusAdapter = master.Connectors.Cast<IConnector>()
                .First(conn => conn.ModuleType == 40000);

            foreach (var moduleHeader in APEEnvironment.DeviceManager.GetChildDevices(connectorBusAdapter).Select(obj => obj.Object as IDeviceObject).Where(devObj => devObj != null).Select(devobj => devobj.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == 55557)).Where(conn => conn != null))
            {
                if (moduleHeader.GetDeviceObject().Disable)
                {
                    continue;
                }

                var parentInterface = this.GetModularDeviceInterface(moduleHeader.GetDeviceObject());
                var nodeId = GetSlaveNodeId(moduleHeader.GetDeviceObject());

                // Wipe out all current CN mapping
                foreach (var index in Enumerable.Range(5632, 256))
                {
                    // index runs from 5632 to 5887, so channelIndex runs from 0 to 255.
                    var channelIndex = index - 5632;
                    Core.ClearMappingChannel(networkId, nodeId, Direction.Output, (ushort)channelIndex);
                }

                // Now wipe the PReqToPRes mapping on the CN side
                Core.ClearMappingChannel(networkId, nodeId, Direction.Input, 0);

                // Cursors per head: output channel and position for RPDO entries, position on
                // input channel 0 for TPDO entries; firstParam records whether the current output
                // channel already got its sub-index 1 value.
                ushort rChannelIndex = 0;
                ushort rObjPosition = 1;
                ushort tObjPosition = 1;
                var firstParam = false;

                // The IDeviceObject13 loop variable casts each sorted child; sorting throws when
                // two modules report the same position.
                foreach (IDeviceObject13 child in this.SortByPosChildNodes(this.GetAllChildNodes(moduleHeader.GetDeviceObject().MetaObject.ObjectGuid)))
                {
                    // Modules disabled directly or through an ancestor get no entries and do not
                    // move the cursors.
                    if (child.Disable || child.InheritedDisable)
                    {
                        continue;
                    }

                    var childId = this.GetModularDeviceId(child);
                    var wrapper = this.GetModularDeviceXML(child);
                    if (string.IsNullOrEmpty(childId) || wrapper == null)
                    {
                        continue;
                    }

                    var childSubChannel = ((IDeviceObject)child.MetaObject.Object).Connectors.Cast<IConnector>()
                                .First(conn => conn.ModuleType == 55556);
                    var position = Convert.ToUInt16("0" + childSubChannel.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);

                    foreach (var applicationLayers in ((Powerlink_MainImport.ProfileBody_CommunicationNetwork_Powerlink_Modular_Child)wrapper.ProfileCommunication.ProfileBody).Items.Where(item => item is Powerlink_MainImport.t_ApplicationLayers_Extension).Cast<Powerlink_MainImport.t_ApplicationLayers_Extension>())
                    {
                        if (applicationLayers.ObjectList.Object != null)
                        {
                            foreach (var wrapperObject in applicationLayers.ObjectList.Object)
                            {
                                uint index;
                                if (wrapperObject.index == null)
                                {
                                    index = 0;
                                }
                                else
                                {
                                    // No Array.Reverse here: CreateChildNode already reversed this
                                    // stored wrapper's index bytes in place, so reading them
                                    // directly gives the index used when the module objects were
                                    // created.
                                    index = BitConverter.ToUInt16(wrapperObject.index, 0);
                                }

                                // Only sub-objects marked RPDO or TPDO in the file are considered;
                                // whole objects are not mapped here.
                                foreach (var subObject in (wrapperObject.SubObject ?? Enumerable.Empty<Powerlink_MainImport.t_Object_ExtensionSubObject>()).Where(subobj => subobj.PDOmapping == Powerlink_MainImport.t_ObjectPDOMapping.RPDO || subobj.PDOmapping == Powerlink_MainImport.t_ObjectPDOMapping.TPDO))
                                {
                                    uint currentIndex = 0;
                                    int currentSubIndex = 0;
                                    // Mapping uses the index and sub-index the core reports for
                                    // this module instance, not the file values.
                                    var result = Core.GetModuleObjectCurrentIndex(networkId, nodeId, parentInterface, childId, position, index, subObject.subIndex[0], ref currentIndex, ref currentSubIndex);
                                    if (!result.IsSuccessful())
                                    {
                                        throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotGetCurrentIndex, subObject.name) + childId + Resources.Response + result.GetErrorType());
                                    }

                                    uint subObjectSize = 0;
                                    // The result is ignored; a failed lookup leaves subObjectSize
                                    // at 0, and the sub-object is skipped.
                                    Core.GetSubObjectSize(networkId, nodeId, currentIndex, (byte)currentSubIndex, ref subObjectSize);

                                    if (subObjectSize != 0)
                                    {
                                        if (subObject.PDOmapping == Powerlink_MainImport.t_ObjectPDOMapping.RPDO)
                                        {
                                            // The chained state is read again for each RPDO entry;
                                            // when the read fails, chained stays false.
                                            var chained = false;
                                            ushort fromNode = 0;
                                            this.NodeIsChained(networkId, nodeId, out chained);
                                            // The first entry on each output channel writes
                                            // sub-index 1 of object 5120 plus the channel index,
                                            // "240" when the node is chained and "0" otherwise;
                                            // channel 2, for example, writes object 5122. A
                                            // chained node also maps with fromNode set to
                                            // MasterNodeId.
                                            if (chained && !firstParam)
                                            {
                                                this.SetSubObjectActualValue(networkId, nodeId, 5120u + rChannelIndex, 1, "240");
                                                firstParam = true;
                                            }

                                            if (!chained && !firstParam)
                                            {
                                                this.SetSubObjectActualValue(networkId, nodeId, 5120u + rChannelIndex, 1, "0");
                                                firstParam = true;
                                            }

                                            if (chained)
                                            {
                                                fromNode = ObjectDictionary.MasterNodeId;
                                            }

                                            // currentSubIndex is cast to byte before widening to
                                            // ushort, so only its low 8 bits are passed.
                                            result = Core.MapSubObjectToChannel(networkId, nodeId, Direction.Output, rChannelIndex, rObjPosition, currentIndex, (ushort)(byte)currentSubIndex, fromNode, true);
                                            if (!result.IsSuccessful())
                                            {
                                                throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotMapObject, subObject.name) + rChannelIndex + Resources.Response + result.GetErrorType());
                                            }

                                            // Positions run from 1 to 256 per channel: after the
                                            // entry at 256 the cursor reaches 257, the channel
                                            // index moves on, firstParam resets and the next entry
                                            // starts at position 1 of the new channel.
                                            rObjPosition++;
                                            if (rObjPosition > 256)
                                            {
                                                rChannelIndex++;
                                                firstParam = false;
                                                rObjPosition = 1;
                                            }
                                        }
                                        else
                                        {
                                            // All TPDO entries go to input channel 0 with fromNode
                                            // 0.
                                            result = Core.MapSubObjectToChannel(networkId, nodeId, Direction.Input, 0, tObjPosition, currentIndex, (ushort)(byte)currentSubIndex, 0, true);
                                            if (!result.IsSuccessful())
                                            {
                                                throw new OpenConfiguratorCoreException(string.Format(Resources.CouldNotMapObject, subObject.name) + rChannelIndex + Resources.Response + result.GetErrorType());
                                            }

                                            // The test follows the increment, so mapping the entry
                                            // at position 256 raises the exception straight away;
                                            // the message carries the error type of that last
                                            // successful result.
                                            tObjPosition++;
                                            if (tObjPosition > 256)
                                            {
                                                throw new OpenConfiguratorCoreException(Resources.NotEnoughChannels + Resources.Response + result.GetErrorType());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects, depth first, each device object GetAllObjects returns under the GUID, each
        /// followed by everything found below it; explicit connectors are not added themselves, but
        /// their subtrees are appended after the devices. Returns an empty list when there is no
        /// primary project.
        /// </summary>
        public List<IDeviceObject> GetAllChildNodes(Guid headDeviceGuid)
        {
            var childNodes = new List<IDeviceObject>();
            var defaultProjectHandle = APEEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            if (defaultProjectHandle == -1)
            {
                return childNodes;
            }

            var objManagerUtils = APEEnvironment.ObjectManagerUtilities;

            foreach (IDeviceObject deviceObject in objManagerUtils.GetAllObjects(defaultProjectHandle, typeof(IDeviceObject), headDeviceGuid))
            {
                childNodes.Add(deviceObject);
                var subDevices = GetAllChildNodes(deviceObject.MetaObject.ObjectGuid);
                childNodes = childNodes.Concat(subDevices).ToList();
            }

            foreach (IExplicitConnector explicitObj in objManagerUtils.GetAllObjects(defaultProjectHandle, typeof(IExplicitConnector), headDeviceGuid))
            {
                var subDevices = GetAllChildNodes(explicitObj.MetaObject.ObjectGuid);
                childNodes = childNodes.Concat(subDevices).ToList();
            }

            return childNodes;
        }

        /// <summary>
        /// Orders modules by the position in their 55556 connector, an empty value counting as 0.
        /// Dictionary.Add throws ArgumentException when two modules share a position. Example:
        /// positions 3, 1, 2 come back in order 1, 2, 3.
        /// </summary>
        public List<IDeviceObject> SortByPosChildNodes(List<IDeviceObject> childNodes)
        {
            var nodeMap = new Dictionary<ushort, IDeviceObject>();

            foreach (var child in childNodes)
            {
                var childSubChannel = ((IDeviceObject)child.MetaObject.Object).Connectors.Cast<IConnector>()
                                .First(conn => conn.ModuleType == 55556);
                var position = Convert.ToUInt16("0" + childSubChannel.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);
                nodeMap.Add(position, child);
            }

            return nodeMap.OrderBy(childKey => childKey.Key).Select(childKey => childKey.Value).ToList();
        }

        /// <summary>
        /// Writes one module parameter's actual value into the core. The device is read from the
        /// primary project by GUID; its head, network, interface, node id, module id and position
        /// are resolved as in CreateChildNode, and parameterId is turned into the core's current
        /// name before the value is set. Does nothing without a primary project; core failures
        /// throw.
        /// </summary>
        public void SetParameterValue(string parameterId, string parameterValue, Guid deviceGuid)
        {
            var objManager = APEEnvironment.ObjectManager;
            var defaultProjectHandle = APEEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            if (defaultProjectHandle == -1)
            {
                return;
            }

            // Get the module.
            var currentDeviceObj = objManager.GetObjectToRead(defaultProjectHandle , deviceGuid).Object as IDeviceObject;
            var deviceObjHead = this.GetHeadDevice(currentDeviceObj);
            var networkId = NetworkId(currentDeviceObj);
            var deviceInterface = this.GetModularDeviceInterface(deviceObjHead);
            var deviceObjNodeId = GetSlaveNodeId(deviceObjHead);
            var deviceId = this.GetModularDeviceId(currentDeviceObj);
            var slaveModuleConnector = ((IDeviceObject)currentDeviceObj.MetaObject.Object).Connectors.Cast<IConnector>()
                                .First(conn => conn.ModuleType == 55556);

            // Get the position of the device.
            var position = Convert.ToUInt16("0" + slaveModuleConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);
            var result = Core.GetModuleParameterCurrentName(networkId, deviceObjNodeId, deviceInterface, deviceId, position, parameterId, out var outParameterId);
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.Response + result.GetErrorType());
            }

            // core is set here because Core was read for the name lookup just before.
            result = this.core.SetParameterActualValue(networkId, deviceObjNodeId, outParameterId, parameterValue);
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.Response + result.GetErrorType());
            }
        }

        /// <summary>
        /// Returns one anonymous object per custom item of the parameter, holding uniqueID,
        /// parameterGroupUniqueID, conditionalUniqueIDRef and accessRights read from the item's
        /// XML, each an empty string when absent. Returns an empty list when the parameter has no
        /// custom items. Each item's XML is parsed four times, once by each helper.
        /// </summary>
        public List<object> GetCustomParameterElements(IParameter parameter)
        {
            var parameterDefinitionsList = new List<object>();
            if (parameter.CustomItems.Count < 1)
            {
                return parameterDefinitionsList;
            }

            foreach (var customItem in parameter.CustomItems.Cast<ICustomItem>())
            {
                var parameterDefinition = new
                {
                    uniqueID = GetParameterUniqueIdFromCustomItem(customItem),
                    parameterGroupUniqueID = GetParameterGroupUniqueIdFromCustomItem(customItem),
                    conditionalUniqueIDRef = GetConditionalUniqueIdRefFromCustomItem(customItem),
                    accessRights = GetAccessRightsFromCustomItem(customItem)
                };

                parameterDefinitionsList.Add(parameterDefinition);
            }

            return parameterDefinitionsList;
        }

        /// <summary>
        /// Looks only among the document's top-level nodes for a "relation" element and inside it
        /// for a "Parameter_uniqueID" child, both matched ignoring case, and returns its inner text
        /// or an empty string. Example:
        /// &lt;relation&gt;&lt;Parameter_uniqueID&gt;P1&lt;/Parameter_uniqueID&gt;&lt;/relation&gt;
        /// gives "P1". LoadXml throws XmlException on malformed data.
        /// </summary>
        private string GetParameterUniqueIdFromCustomItem(ICustomItem customItem)
        {
            var xmlData = new XmlDocument();
            xmlData.LoadXml(customItem.Data);

            var uniqueId = xmlData.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "relation", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "Parameter_uniqueID", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.InnerText;

            return uniqueId ?? string.Empty;
        }

        /// <summary>
        /// Same lookup as GetParameterUniqueIdFromCustomItem, for the ParameterGroup_uniqueID
        /// child.
        /// </summary>
        private string GetParameterGroupUniqueIdFromCustomItem(ICustomItem customItem)
        {
            var xmlData = new XmlDocument();
            xmlData.LoadXml(customItem.Data);

            var uniqueId = xmlData.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "relation", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "ParameterGroup_uniqueID", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.InnerText;

            return uniqueId ?? string.Empty;
        }

        /// <summary>
        /// Same lookup, for the parameterGroup_conditionalUniqueIDRef child.
        /// </summary>
        private string GetConditionalUniqueIdRefFromCustomItem(ICustomItem customItem)
        {
            var xmlData = new XmlDocument();
            xmlData.LoadXml(customItem.Data);

            var uniqueId = xmlData.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "relation", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "parameterGroup_conditionalUniqueIDRef", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.InnerText;

            return uniqueId ?? string.Empty;
        }

        /// <summary>
        /// Same lookup, for the AccessRights child.
        /// </summary>
        private string GetAccessRightsFromCustomItem(ICustomItem customItem)
        {
            var xmlData = new XmlDocument();
            xmlData.LoadXml(customItem.Data);
            var accessRights = xmlData.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "relation", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(node => string.Compare(node.Name, "AccessRights", StringComparison.InvariantCultureIgnoreCase) == 0)
                ?.InnerText;

            return accessRights ?? string.Empty;
        }

        /// <summary>
        /// Sets a module's address from its head's node id and interface and the child's position.
        /// A failure whose error type prints as "MANUAL_ADDRESSING_NOT_SUPPORTED" is ignored; any
        /// other failure throws. Reads the core field directly, so an earlier call must have set
        /// it; does nothing without a primary project.
        /// </summary>
        public void ChangeModuleAddress(IDeviceObject childDevice, uint newAddress)
        {
            var defaultProjectHandle = APEEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            if (defaultProjectHandle == -1)
            {
                return;
            }

            var deviceObjectHead = this.GetHeadDevice(childDevice);
            var networkId = NetworkId(childDevice);
            var deviceInterface = this.GetModularDeviceInterface(deviceObjectHead);
            var deviceObjectNodeId = GetSlaveNodeId(deviceObjectHead);
            var deviceId = this.GetModularDeviceId(childDevice);
            var slaveModuleConnector = ((IDeviceObject)childDevice.MetaObject.Object).Connectors.Cast<IConnector>()
                                .First(conn => conn.ModuleType == 55556);
            var position = Convert.ToUInt16("0" + slaveModuleConnector.HostParameterSet.GetParameter(ObjectDictionary.ChildModularDevicePositionParameterId).Value);

            var result = this.core.SetModuleAddress(networkId, deviceObjectNodeId, deviceInterface, deviceId, position, newAddress);

            if (!result.IsSuccessful())
            {
                if (result.GetErrorType().ToString() != "MANUAL_ADDRESSING_NOT_SUPPORTED")
                {
                    throw new OpenConfiguratorCoreException(Resources.Response + result.GetErrorType());
                }
            }
        }

        /// <summary>
        /// One move request: the project device with its old and new positions.
        /// </summary>
        public struct DeviceMove
        {
            public IDeviceObject Device;
            public uint oldPosition;
            public uint newPosition;
        }

        /// <summary>
        /// Moves several modules of one head, resolved against the head of the first device. The
        /// direction of the first move decides the order: toward lower positions moves run by
        /// ascending old position, otherwise descending, so each module moves before another takes
        /// its place. Example: 2, 3, 4 to 1, 2, 3 runs 2 to 1, then 3 to 2, then 4 to 3. The first
        /// failure throws and leaves earlier moves applied.
        /// </summary>
        public void ChangeModulePosition(List<DeviceMove> DevicesToMove)
        {
            if (DevicesToMove.Count == 0)
            {
                return;
            }

            var defaultProjectHandle = APEEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            if (defaultProjectHandle == -1)
            {
                return;
            }

            var deviceObjectHead = this.GetHeadDevice(DevicesToMove.First().Device);
            var networkId = NetworkId(deviceObjectHead);
            var deviceInterface = this.GetModularDeviceInterface(deviceObjectHead);
            var deviceObjectNodeId = GetSlaveNodeId(deviceObjectHead);

            if(DevicesToMove.First().oldPosition > DevicesToMove.First().newPosition)
            {
                DevicesToMove = DevicesToMove.OrderBy(dev => dev.oldPosition).ToList();
            }
            else
            {
                DevicesToMove = DevicesToMove.OrderByDescending(dev => dev.oldPosition).ToList();
            }

            foreach (var currentDev in DevicesToMove)
            {
                var deviceId = this.GetModularDeviceId(currentDev.Device);
                // Reads the core field directly, so core must already be set.
                var result = this.core.MoveModule(networkId, deviceObjectNodeId, deviceInterface, deviceId, currentDev.oldPosition, currentDev.newPosition);

                if (!result.IsSuccessful())
                {
                    throw new OpenConfiguratorCoreException(Resources.Response + result.GetErrorType());
                }
            }
        }

        /// <summary>
        /// Returns the core Result itself rather than an error code; the build text and bytes come
        /// back through the out string and the given collection.
        /// </summary>
        public Result BuildConfiguration(string networkId, out string buildAsString, ByteCollection buildAsBytes)
        {
            return Core.BuildConfiguration(networkId, out buildAsString, buildAsBytes);
        }

        public Result BuildProcessImage(string networkId, byte nodeId, out string xmlString)
        {
            return Core.BuildXMLProcessImage(networkId, nodeId, out xmlString);
        }

        /// <summary>
        /// Reads the entries of one mapping channel. On failure it throws by default; with
        /// bHandleException false it returns null instead, so callers in that mode must test for
        /// null.
        /// </summary>
        public ObjectCollection GetMappedSubObjects(string networkId, byte nodeId, ushort channelNumber, Direction direction, bool bHandleException= true)
        {
            var objCol = new ObjectCollection();
            var result = Core.GetChannelActualValues(networkId, nodeId, direction, channelNumber, objCol);
            if (!result.IsSuccessful())
            {
                if (bHandleException)
                {
                    var errorMsg = Resources.GetChannelActualFailed + Resources.Response + result.GetErrorType();
                    throw new OpenConfiguratorCoreException(errorMsg);
                }
                else
                {
                    objCol = null;
                }
            }
            return objCol;
        }

        /// <summary>
        /// Maps a single sub-object when subObject is true; otherwise maps the whole object and
        /// objectSubIndex is not used.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode MapObjectToChannel(string networkId, byte nodeId, Direction direction, ushort channelNumber, ushort position, uint objectIndex, ushort objectSubIndex, ushort fromNode, bool updateEntries, bool subObject)
        {
            Result result;
            if (subObject)
            {
                result = Core.MapSubObjectToChannel(networkId, nodeId, direction, channelNumber, position, objectIndex, objectSubIndex, fromNode, updateEntries);
            }
            else
            {
                result = Core.MapObjectToChannel(networkId, nodeId, direction, channelNumber, position, objectIndex, fromNode, updateEntries);
            }

            return result.GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode CreateSubObject(string networkId, byte nodeId, uint objectIndex, byte subObjectIndex, ObjectType objectType, string name, PlkDataType dataType, AccessType accessType, PDOMapping pdoMapping, string defaultValueToSet, string actualValueToSet)
        {
            return Core.CreateSubObject(networkId, nodeId, objectIndex, subObjectIndex, objectType, name, dataType, accessType, pdoMapping, defaultValueToSet, actualValueToSet).GetErrorType();
        }

        /// <summary>
        /// Clears the entry at one position of a channel through the core's ClearMappingObject.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode RemovePdoMapping(string networkId, byte nodeId, Direction direction, ushort channelNumber, ushort position)
        {
            return Core.ClearMappingObject(networkId, nodeId, direction, channelNumber, position).GetErrorType();
        }

        public OpenConfigurator.Exceptions.ErrorCode MovePdoMappingObject(string networkId, byte nodeId, Direction direction, ushort channelNumber, ushort oldPosition, ushort newPosition)
        {
            return Core.MoveMappingObject(networkId, nodeId, direction, channelNumber, oldPosition, newPosition).GetErrorType();
        }

        /// <summary>
        /// The importer entry is dropped only when the core removal succeeded, the node is not the
        /// master and a GUID was given; the master's importer is never stored.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode RemoveNode(string networkId, byte nodeId, Guid deviceGuid)
        {
            var result = Core.RemoveNode(networkId, nodeId);
            if (result.IsSuccessful() && nodeId != ObjectDictionary.MasterNodeId && deviceGuid != Guid.Empty)
            {
                this.importers.Remove(deviceGuid);
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Clears the importers of all networks, not only this one, and does so before and
        /// regardless of the core removal.
        /// </summary>
        public OpenConfigurator.Exceptions.ErrorCode RemoveNetwork(string networkId)
        {
            this.importers.Clear();

            return Core.RemoveNetwork(networkId).GetErrorType();
        }

        /// <summary>
        /// Creates one dynamic channel on the master per entry in the description's dynamic channel
        /// list. Data type, start and end index bytes are reversed in place and then read by
        /// BitConverter; a null data type becomes default(PlkDataType), while start and end index
        /// must be present. Example on a little-endian host: start bytes {0xA0, 0x00} become {0x00,
        /// 0xA0} and read as 0xA000.
        /// </summary>
        private void SetAllDynamicChannelsForMaster(string networkId, XddFileImporter importer)
        {
            foreach (var dynamicChannel in importer.wrapper.GetDynamicChannelList())
            {
                PlkDataType dataType;
                if (dynamicChannel.dataType == null)
                {
                    dataType = default(PlkDataType);
                }
                else
                {
                    Array.Reverse(dynamicChannel.dataType);
                    dataType = (PlkDataType)BitConverter.ToInt16(dynamicChannel.dataType, 0);
                }

                Array.Reverse(dynamicChannel.startIndex);
                Array.Reverse(dynamicChannel.endIndex);
                var startIndex = BitConverter.ToUInt16(dynamicChannel.startIndex, 0);
                var endIndex = BitConverter.ToUInt16(dynamicChannel.endIndex, 0);

                this.SetDynamicChannelOnMaster(networkId, dataType, this.ConvertDynamicChannelAccess(dynamicChannel.accessType), startIndex, endIndex, dynamicChannel.maxNumber);
            }
        }

        /// <summary>
        /// maxNumber is passed through and the last argument is always 0; when the core rejects the
        /// channel the exception lists its data type, access type and index range.
        /// </summary>
        private void SetDynamicChannelOnMaster(string networkId, PlkDataType dataType, DynamicChannelAccessType accessType, uint startIndex, uint endIndex, uint maxNumber)
        {
            var result = Core.CreateDynamicChannel(networkId, ObjectDictionary.MasterNodeId, dataType, accessType, startIndex, endIndex, maxNumber, 0);
            if (result.IsSuccessful())
            {
                return;
            }

            throw new OpenConfiguratorCoreException($"Error setting dynamic channel: Data Type={dataType}, AccessType={accessType}, startIndex={startIndex}, endIndex={endIndex}. " + Resources.Response + result.GetErrorType());
        }

        /// <summary>
        /// Keeps the passive and chained assignments mutually exclusive: reads the node's
        /// assignments, removes whichever of the two it holds, then adds assignment when one is
        /// given. Stops at the first failure and returns its code; with a null assignment and
        /// nothing to remove, the code of the successful read is returned.
        /// </summary>
        private OpenConfigurator.Exceptions.ErrorCode SetNodeAssignment(NodeAssignment? assignment, string networkId, byte nodeId)
        {
            var allPossibleAssignments = new[] { NodeAssignment.NodeIsCnPassive, NodeAssignment.NodeChainedIsCn };
            var cnAssignments = new AssignmentCollection();
            var result = Core.GetNodeAssignment(networkId, nodeId, cnAssignments);
            if (!result.IsSuccessful())
            {
                return result.GetErrorType();
            }

            foreach (var assignmentToRemove in cnAssignments.Cast<NodeAssignment>().Where(assign => allPossibleAssignments.Contains(assign)))
            {
                result = Core.RemoveNodeAssignment(networkId, nodeId, assignmentToRemove);
                if (!result.IsSuccessful())
                {
                    return result.GetErrorType();
                }
            }

            if (assignment != null)
            {
                result = Core.AddNodeAssignment(networkId, nodeId, (NodeAssignment)assignment);
            }

            return result.GetErrorType();
        }

        /// <summary>
        /// Parses the NodeIdParameter value of the 55555 connector as a byte: "12" gives node 12.
        /// First throws when the connector is absent, and byte.Parse throws on non-numeric text or
        /// values above 255.
        /// </summary>
        private static byte GetSlaveNodeId(IDeviceObject slaveDeviceObject)
        {
            return byte.Parse(
                slaveDeviceObject.Connectors.Cast<IConnector>()
                    .First(conn => conn.ModuleType == 55555)
                    .HostParameterSet.GetParameter(ObjectDictionary.NodeIdParameter)
                    .Value);
        }

        /// <summary>
        /// Walks up the device tree: a device with a parent-role 55557 connector is the head and is
        /// returned itself; otherwise the parent reached through its first child-role connector is
        /// checked the same way. Returns null once a device without a child-role connector is
        /// reached.
        /// </summary>
        public IDeviceObject GetHeadDevice(IDeviceObject slaveDevice)
        {
            if (slaveDevice.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == 55557 && conn.ConnectorRole == ConnectorRole.Parent))
            {
                return slaveDevice;
            }

            var connector = slaveDevice.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ConnectorRole == ConnectorRole.Child);
            if (connector != null)
            {
                var deviceObj = APEEnvironment.DeviceManager.GetParent(connector);
                return this.GetHeadDevice((IDeviceObject)deviceObj.Object);
            }

            return null;
        }

        /// <summary>
        /// Copies values from the device's host parameter set into the core node in two passes:
        /// parameters with sub-elements that ParameterNeedsMapping selects, skipping non-variables
        /// and ProprietaryTcp, Const and Ro access, then SDO parameters picked by their id bits.
        /// Core results are not checked. A FormatException skips just that parameter, but the
        /// OpenConfiguratorCoreException from ConvertHexStringToInteger is not caught here.
        /// </summary>
        private bool SetActualValuesFromDdToOpenConfigurator(IDeviceObject deviceObject, string networkId, byte nodeId, int moduleType)
        {
            var connector = deviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == moduleType);
            if (connector == null)
            {
                return false;
            }

            var hostParameterSet = connector.HostParameterSet;

            // First we only serve the objects with subobjects, because they can be easily parsed.
            foreach (var iParameter in hostParameterSet.Cast<IParameter>().Where(par => par.HasSubElements).Where(this.ParameterNeedsMapping))
            {
                try
                {
                    var objectDetails = new ObjectDetails(iParameter);

                    // 0x7: VAR
                    if (objectDetails.ObjectType != ObjectType.Variable || objectDetails.AccessType == AccessType.ProprietaryTcp || objectDetails.AccessType == AccessType.Const || objectDetails.AccessType == AccessType.Ro)
                    {
                        continue;
                    }

                    // A parameter with a SubIndex sub-element addresses a sub-object, any other
                    // the whole object.
                    if (objectDetails.HasSubIndex)
                    {
                        Core.SetSubObjectActualValue(networkId, nodeId, objectDetails.ObjectIndex, objectDetails.SubIndex, objectDetails.ActualValue);
                    }
                    else
                    {
                        Core.SetObjectActualValue(networkId, nodeId, objectDetails.ObjectIndex, objectDetails.ActualValue);
                    }
                }
                catch (FormatException)
                {
                    // we currently do not process string parameter
                }
            }

            return this.SetSdoObjectsToOpenConfigurator(hostParameterSet, networkId, nodeId);
        }

        /// <summary>
        /// Picks parameters whose Id has every bit of 83886080 set, then splits the other bits into
        /// object index above the low byte and sub-index in the low byte. Example: Id 83886080 +
        /// 0x160003 gives objIdxVal 0x1600 and objSubIdxVal 3, so sub-index 3 of 0x1600 is written;
        /// a low byte of 0 writes the whole object. Always returns true.
        /// </summary>
        private bool SetSdoObjectsToOpenConfigurator(IParameterSet parameters, string networkId, byte nodeId)
        {
            foreach (
                var iParameter in parameters.Cast<IParameter>().Where(param => (param.Id & 83886080L) == 83886080L))
            {
                var objIdxVal = (uint)((iParameter.Id & ~83886080L) >> 8);

                // make it an MSC object id mask
                var mask = (uint)(83886080L | (objIdxVal << 8));

                // The mask covers the selector and index bits, so only the low byte survives, and
                // the byte cast keeps it.
                var objSubIdxVal = (byte)(~mask & iParameter.Id);
                var value = iParameter.Value;
                if (objSubIdxVal == 0)
                {
                    // non sub index
                    Core.SetObjectActualValue(networkId, nodeId, objIdxVal, value);
                }
                else
                {
                    Core.SetSubObjectActualValue(networkId, nodeId, objIdxVal, objSubIdxVal, value);
                }
            }

            return true;
        }

        /// <summary>
        /// Selects parameters for the first pass of SetActualValuesFromDdToOpenConfigurator. A
        /// PDOmapping sub-element is required; then index 0x2000 or above is accepted with
        /// AccessType "3", which ConvertAccessTypeToOCFormat maps to Rw, and PDOmapping "1", and
        /// any index in the four PDO ranges is accepted whatever its access. Example: Index
        /// "16#1A00" is 6656, inside 0x1A00 to 0x1AFF, so it is selected.
        /// </summary>
        private bool ParameterNeedsMapping(IParameter param)
        {
            if (param.SubElements["PDOmapping"] == null)
            {
                return false;
            }

            // Get the values from the Parameter control to be used in the logic
            var index = this.ConvertHexStringToInteger(param.SubElements["Index"].Value);
            var accessType = param.SubElements["AccessType"].Value;
            var pdoMapping = param.SubElements["PDOmapping"].Value;

            // Check if we need a VarGroup and also the CN parameters
            if ((index >= 0x2000) && (accessType == "3") && (pdoMapping == "1"))
            {
                return true;
            }

            // Check the mapping parameters (CN and MN)
            if ((index >= 0x1400 && index <= 0x14FF) // PDO communication parameter RPDO
                || (index >= 0x1600 && index <= 0x16FF) // PDO mapping parameter RPDO
                || (index >= 0x1800 && index <= 0x18FF) // PDO communication parameter TPDO
                || (index >= 0x1A00 && index <= 0x1AFF)) // PDO mapping parameter TPDO
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Strips a "16#" or "0x" prefix and parses the rest as hexadecimal, so unprefixed digits
        /// are read as hex too: "2000" gives 8192 and "16#1600" gives 5632. Replace removes every
        /// occurrence of the prefix text, not only the leading one. Unparsable text throws
        /// OpenConfiguratorCoreException, not FormatException.
        /// </summary>
        private int ConvertHexStringToInteger(string hexString)
        {
            var hexVal = hexString;

            if (hexString.StartsWith("16#"))
            {
                hexVal = hexString.Replace("16#", string.Empty);
            }

            if (hexString.StartsWith("0x"))
            {
                hexVal = hexString.Replace("0x", string.Empty);
            }

            int decValue;
            if (!int.TryParse(hexVal, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out decValue))
            {
                throw new OpenConfiguratorCoreException("Cannot parse index value: " + hexString);
            }

            return decValue;
        }

        /// <summary>
        /// Creates each object of a file object list on the node, sets its limits, then creates and
        /// limits each sub-object. Building ObjectDetails reverses index and data type arrays in
        /// place, so an object list can go through here only once. A null list creates nothing and
        /// returns true; each core failure throws.
        /// </summary>
        private bool WriteNodeElementsToOpenConfigurator(IEnumerable<Powerlink_MainImport.t_Object> objectList, string networkId, byte nodeId)
        {
            if (objectList == null)
            {
                return true;
            }

            foreach (var theObject in objectList)
            {
                var objectDetails = new ObjectDetails(theObject);
                var actValue = objectDetails.ActualValue;
                if (objectDetails.AccessType == AccessType.Ro && !string.IsNullOrEmpty(actValue))
                {
                    // Read-only objects are created without an actual value.
                    actValue = string.Empty;
                }

                var result = this.core.CreateObject(networkId, nodeId, objectDetails.ObjectIndex, objectDetails.ObjectType, objectDetails.Name, objectDetails.DataType, objectDetails.AccessType, objectDetails.PdoMapping, objectDetails.DefaultValue, actValue);
                if (!result.IsSuccessful())
                {
                    throw new OpenConfiguratorCoreException(Resources.ErrorCreatingObj + objectDetails.Name + Resources.Response + result.GetErrorType());
                }

                this.SetObjectLimits(networkId, nodeId, objectDetails);

                if (theObject.SubObject != null)
                {
                    foreach (var subObject in theObject.SubObject)
                    {
                        var subObjectDetails = new ObjectDetails(subObject, objectDetails.ObjectIndex);

                        actValue = subObjectDetails.ActualValue;
                        if (objectDetails.AccessType == AccessType.Ro && !string.IsNullOrEmpty(actValue))
                        {
                            // Sub objects of read-only objects are created without an actual value.
                            actValue = string.Empty;
                        }

                        result = this.core.CreateSubObject(networkId, nodeId, subObjectDetails.ObjectIndex, subObjectDetails.SubIndex, subObjectDetails.ObjectType, subObjectDetails.Name, subObjectDetails.DataType, subObjectDetails.AccessType, subObjectDetails.PdoMapping, subObjectDetails.DefaultValue, actValue);
                        if (!result.IsSuccessful())
                        {
                            throw new OpenConfiguratorCoreException(Resources.ErrorCreatingSubObject + objectDetails.Name + Resources.Response + result.GetErrorType());
                        }

                        this.SetObjectLimits(networkId, nodeId, subObjectDetails);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one assignment and throws with its name when the core rejects it.
        /// </summary>
        private void SetInitialNodeAssignment(string networkId, byte nodeId, NodeAssignment assignment)
        {
            var result = Core.AddNodeAssignment(networkId, nodeId, assignment);
            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.ErrorAssigningInitialNode + assignment + Resources.Response + result.GetErrorType());
            }
        }

        /// <summary>
        /// Skips the call when both limits are null or empty; otherwise a null limit is sent as an
        /// empty string. Sub-objects use SetSubObjectLimits with their sub-index, objects
        /// SetObjectLimits, and a failure throws with the object name.
        /// </summary>
        private void SetObjectLimits(string networkId, byte nodeId, ObjectDetails objectDetails)
        {
            if (string.IsNullOrEmpty(objectDetails.LowLimit) && string.IsNullOrEmpty(objectDetails.HighLimit))
            {
                // no need to write limits
                return;
            }
            
            var lowLimit = string.Empty;
            var highLimit = string.Empty;
            if(objectDetails.LowLimit != null)
            {
                lowLimit = objectDetails.LowLimit;
            }
            if (objectDetails.HighLimit != null)
            {
                highLimit = objectDetails.HighLimit;
            }

            Result result;
            if (objectDetails.HasSubIndex)
            {
                result = Core.SetSubObjectLimits(networkId, nodeId, objectDetails.ObjectIndex, objectDetails.SubIndex, lowLimit, highLimit);
            }
            else
            {
                result = Core.SetObjectLimits(networkId, nodeId, objectDetails.ObjectIndex, lowLimit, highLimit);
            }

            if (!result.IsSuccessful())
            {
                throw new OpenConfiguratorCoreException(Resources.ErrorSettingLimits + objectDetails.Name + Resources.Response + result.GetErrorType());
            }
        }

        /// <summary>
        /// Parses decimal text, or hexadecimal after a "16#" prefix: "16#1A00" gives 6656 and "100"
        /// gives 100. Text such as "0x10" throws FormatException, which
        /// SetActualValuesFromDdToOpenConfigurator catches for that parameter.
        /// </summary>
        private static uint ExtractUnsignedIntegerValue(string valueIn)
        {
            if (!valueIn.StartsWith("16#"))
            {
                return uint.Parse(valueIn);
            }

            var splittedValueIn = valueIn.Split('#');
            return uint.Parse(splittedValueIn[1], NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Same parsing into int, except that leading zeros of the hex part are trimmed and an
        /// all-zero value returns 0 directly: "16#0000" gives 0 and "16#0007" gives 7.
        /// </summary>
        private static int ExtractIntegerValue(string valueIn)
        {
            if (!valueIn.StartsWith("16#"))
            {
                return int.Parse(valueIn);
            }

            var splittedValueIn = valueIn.Split('#');
            var hexText = splittedValueIn[1];
            hexText = hexText.TrimStart('0');
            if (string.IsNullOrEmpty(hexText))
            {
                return 0;
            }

            return int.Parse(hexText, NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Flattened view of one object or sub-object, built from a CODESYS parameter, a file
        /// object or a file sub-object, holding the fields the core create and limit calls take;
        /// values are fixed at construction.
        /// </summary>
        private class ObjectDetails
        {
            /// <summary>
            /// Built from a host parameter's sub-elements: Index and optional SubIndex in decimal
            /// or 16# form, actual and default values with apostrophes stripped ("'5'" becomes
            /// "5"), and numeric type fields through GetPropertyValue. Name, Index, ActualValue and
            /// DefaultValue must be present. LowLimit and HighLimit are not set here and stay null.
            /// </summary>
            public ObjectDetails(IDataElement param)
            {
                this.HasSubIndex = false;
                this.Name = param.SubElements["Name"].Value;
                var indexValue = param.SubElements["Index"].Value;
                this.ObjectIndex = ExtractUnsignedIntegerValue(indexValue);
                if (param.SubElements["SubIndex"] != null)
                {
                    var subIndexValue = param.SubElements["SubIndex"].Value;
                    this.HasSubIndex = true;
                    // The byte cast keeps only the low 8 bits, so a sub-index of 256 would become
                    // 0.
                    this.SubIndex = (byte)ExtractUnsignedIntegerValue(subIndexValue);
                }

                this.ActualValue = param.SubElements["ActualValue"].Value.Replace("'", string.Empty);
                this.DefaultValue = param.SubElements["DefaultValue"].Value.Replace("'", string.Empty);
                
                this.ObjectType = (ObjectType)GetPropertyValue("ObjectType", param);
                this.DataType = (PlkDataType)GetPropertyValue("DataType", param);
                // Access type arrives as a number and is turned into the core enum by
                // ConvertAccessTypeToOCFormat; the other three fields are cast directly.
                this.AccessType = this.ConvertAccessTypeToOCFormat(GetPropertyValue("AccessType", param));
                this.PdoMapping = (PDOMapping)GetPropertyValue("PDOmapping", param);
            }

            /// <summary>
            /// Built from a file object. The index bytes are reversed in place and read with
            /// BitConverter: {0x10, 0x00} becomes {0x00, 0x10}, read as 0x1000 on a little-endian
            /// host, while a second ObjectDetails over the same object would reverse them back and
            /// read 0x0010. Null actual and default values become empty strings, and a null data
            /// type gives default(PlkDataType).
            /// </summary>
            public ObjectDetails(Powerlink_MainImport.t_Object theObject)
            {
                this.HasSubIndex = false;
                this.Name = theObject.name;
                Array.Reverse(theObject.index);
                this.ObjectIndex = BitConverter.ToUInt16(theObject.index, 0);
                this.ActualValue = string.IsNullOrEmpty(theObject.actualValue) ? string.Empty : theObject.actualValue;
                this.DefaultValue = string.IsNullOrEmpty(theObject.defaultValue) ? string.Empty : theObject.defaultValue;                
                this.ObjectType = (ObjectType)theObject.objectType;
                if (theObject.dataType == null)
                {
                    this.DataType = default(PlkDataType);
                }
                else
                {
                    Array.Reverse(theObject.dataType);
                    this.DataType = (PlkDataType)BitConverter.ToInt16(theObject.dataType, 0);
                }

                this.PdoMapping = this.ConvertPdoMapping(theObject.PDOmapping);
                this.AccessType = this.ConvertAccessType(theObject.accessType);
                this.LowLimit = theObject.lowLimit;
                this.HighLimit = theObject.highLimit;
            }

            /// <summary>
            /// Built from a sub-object of an already converted object, whose index is passed in.
            /// Only the first subIndex byte is read after the in-place reverse, so a one-byte
            /// subIndex gives the same value either way.
            /// </summary>
            public ObjectDetails(Powerlink_MainImport.t_ObjectSubObject theSubObject, uint objectIndex)
            {
                this.HasSubIndex = true;
                this.Name = theSubObject.name;
                this.ObjectIndex = objectIndex;
                Array.Reverse(theSubObject.subIndex);
                this.SubIndex = theSubObject.subIndex[0];
                this.ActualValue = string.IsNullOrEmpty(theSubObject.actualValue) ? string.Empty : theSubObject.actualValue;
                this.DefaultValue = string.IsNullOrEmpty(theSubObject.defaultValue) ? string.Empty : theSubObject.defaultValue;
                this.ObjectType = (ObjectType)theSubObject.objectType;

                if (theSubObject.dataType == null)
                {
                    this.DataType = default(PlkDataType);
                }
                else
                {
                    Array.Reverse(theSubObject.dataType);
                    this.DataType = (PlkDataType)BitConverter.ToInt16(theSubObject.dataType, 0);
                }

                this.PdoMapping = this.ConvertPdoMapping(theSubObject.PDOmapping);
                this.AccessType = this.ConvertAccessType(theSubObject.accessType);
                this.LowLimit = theSubObject.lowLimit;
                this.HighLimit = theSubObject.highLimit;
            }

            /// <summary>
            /// Maps the numeric codes 1 to 4 to Ro, Wo, Rw and Const; 0, which GetPropertyValue
            /// returns for an absent AccessType, and any other value give Undefined.
            /// </summary>
            private AccessType ConvertAccessTypeToOCFormat(int iAccessType)
            {
                switch (iAccessType)
                {
                    case 1:
                        return AccessType.Ro;

                    case 2:
                        return AccessType.Wo;

                    case 3:
                        return AccessType.Rw;

                    case 4:
                        return AccessType.Const;

                    default:
                        return AccessType.Undefined;
                }
            }

            /// <summary>
            /// File access enum to core enum; values other than ro, wo, rw and const give
            /// Undefined.
            /// </summary>
            private AccessType ConvertAccessType(Powerlink_MainImport.t_ObjectAccessType accessType)
            {
                switch (accessType)
                {
                    case Powerlink_MainImport.t_ObjectAccessType.ro:
                        return AccessType.Ro;

                    case Powerlink_MainImport.t_ObjectAccessType.wo:
                        return AccessType.Wo;

                    case Powerlink_MainImport.t_ObjectAccessType.rw:
                        return AccessType.Rw;

                    case Powerlink_MainImport.t_ObjectAccessType.@const:
                        return AccessType.Const;

                    default:
                        return AccessType.Undefined;
                }
            }

            /// <summary>
            /// File PDO mapping enum to core enum; any value not listed gives Undefined.
            /// </summary>
            private PDOMapping ConvertPdoMapping(Powerlink_MainImport.t_ObjectPDOMapping pdoMapping)
            {
                switch (pdoMapping)
                {
                    case Powerlink_MainImport.t_ObjectPDOMapping.no:
                        return PDOMapping.No;

                    case Powerlink_MainImport.t_ObjectPDOMapping.@default:
                        return PDOMapping.Default;

                    case Powerlink_MainImport.t_ObjectPDOMapping.optional:
                        return PDOMapping.Optional;

                    case Powerlink_MainImport.t_ObjectPDOMapping.TPDO:
                        return PDOMapping.Tpdo;

                    case Powerlink_MainImport.t_ObjectPDOMapping.RPDO:
                        return PDOMapping.Rpdo;

                    default:
                        return PDOMapping.Undefined;
                }
            }

            /// <summary>
            /// Read-only properties set by the constructors; SubIndex means something only when
            /// HasSubIndex is true, and LowLimit and HighLimit may be null.
            /// </summary>
            public string Name { get; }

            public uint ObjectIndex { get; }

            public bool HasSubIndex { get; }

            public byte SubIndex { get; }

            public ObjectType ObjectType { get; }

            public PlkDataType DataType { get; }

            public AccessType AccessType { get; }

            public PDOMapping PdoMapping { get; }

            public string ActualValue { get; }

            public string DefaultValue { get; }

            public string LowLimit { get; }

            public string HighLimit { get; }

            /// <summary>
            /// Returns 0 when the sub-element is absent; otherwise strips apostrophes and parses
            /// with ExtractIntegerValue, so "'16#0007'" gives 7.
            /// </summary>
            private static int GetPropertyValue(string propertyName, IDataElement param)
            {
                if (param.SubElements[propertyName] == null)
                {
                    return 0;
                }

                return ExtractIntegerValue(param.SubElements[propertyName].Value.Replace("'", string.Empty));
            }
        }

        /// <summary>
        /// Derives the core network id from the main device found through the given device's
        /// connectors: "Powerlink" followed by the hash code of that device's GUID, which can be
        /// negative, as in "Powerlink-123". Returns an empty string when no main device is found.
        /// Devices that resolve to the same main device share one network id.
        /// </summary>
        public static string NetworkId(IDeviceObject device)
        {
            var mainDevice = PowerlinkCodesysSystemInterface.MainDeviceObject(device.Connectors, false);
            if (mainDevice == null)
            {
                return "";
            }

            return "Powerlink" + mainDevice.MetaObject.ObjectGuid.GetHashCode();
        }

        /// <summary>
        /// Unlisted values share the default label with readWriteInput, so they become
        /// ReadWriteInput.
        /// </summary>
        private DynamicChannelAccessType ConvertDynamicChannelAccess(Powerlink_MainImport.t_dynamicChannelAccessType channelAccess)
        {
            switch (channelAccess)
            {
                case Powerlink_MainImport.t_dynamicChannelAccessType.readOnly:
                    return DynamicChannelAccessType.ReadOnly;
                case Powerlink_MainImport.t_dynamicChannelAccessType.writeOnly:
                    return DynamicChannelAccessType.WriteOnly;
                case Powerlink_MainImport.t_dynamicChannelAccessType.readWriteOutput:
                    return DynamicChannelAccessType.ReadWriteOutput;
                default:
                case Powerlink_MainImport.t_dynamicChannelAccessType.readWriteInput:
                    return DynamicChannelAccessType.ReadWriteInput;
            }
        }

        /// <summary>
        /// Same mapping as ObjectDetails.ConvertAccessType, used for module objects and sub-objects
        /// in CreateChildNode.
        /// </summary>
        private AccessType ConvertAccessType(Powerlink_MainImport.t_ObjectAccessType accessType)
        {
            switch (accessType)
            {
                case Powerlink_MainImport.t_ObjectAccessType.ro:
                    return AccessType.Ro;
                case Powerlink_MainImport.t_ObjectAccessType.wo:
                    return AccessType.Wo;
                case Powerlink_MainImport.t_ObjectAccessType.rw:
                    return AccessType.Rw;
                case Powerlink_MainImport.t_ObjectAccessType.@const:
                    return AccessType.Const;
                default:
                    return AccessType.Undefined;
            }
        }

        /// <summary>
        /// Same mapping as ObjectDetails.ConvertPdoMapping, used for module objects and sub-objects
        /// in CreateChildNode.
        /// </summary>
        private PDOMapping ConvertPdoMapping(Powerlink_MainImport.t_ObjectPDOMapping pdoMapping)
        {
            switch (pdoMapping)
            {
                case Powerlink_MainImport.t_ObjectPDOMapping.no:
                    return PDOMapping.No;
                case Powerlink_MainImport.t_ObjectPDOMapping.@default:
                    return PDOMapping.Default;
                case Powerlink_MainImport.t_ObjectPDOMapping.optional:
                    return PDOMapping.Optional;
                case Powerlink_MainImport.t_ObjectPDOMapping.TPDO:
                    return PDOMapping.Tpdo;
                case Powerlink_MainImport.t_ObjectPDOMapping.RPDO:
                    return PDOMapping.Rpdo;
                default:
                    return PDOMapping.Undefined;
            }
        }
    }
}
