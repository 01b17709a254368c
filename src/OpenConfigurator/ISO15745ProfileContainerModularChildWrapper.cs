/*
 * Wraps an ISO 15745 profile container for a modular POWERLINK child device, exposes its identity
 * fields, and turns it into a device description builder. The container constructor picks the
 * device and communication profiles by the runtime type of their bodies, and every identity
 * property and object lookup reads those two bodies. CreateDevdesc drives the build in a fixed
 * order: the device node, the child connector, the module-addressing enum, the child's host
 * parameters, an optional parent connector, and then parameters for each application process
 * through ParameterManager. The module data is read anew from
 * DeviceManagerModularChild.moduleManagement.Item by each helper rather than cached.
 */
using System;
using Powerlink_MainImport;
using _3S.CoDeSys.Utilities;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using System.Resources;
using System.Windows.Forms;
using MelnoRio.Powerlink.Properties;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    /// <summary>
    /// Concrete class of <see cref="ISO15745ProfileContainerWrapper" /> for modular child devices.
    /// </summary>
    /// <remarks>This class encapsulates the ISO15745ProfileContainer datatype for modular chidls.</remarks>
    class ISO15745ProfileContainerModularChildWrapper : ISO15745ProfileContainerWrapper
    {
        #region constructor

        /// <summary>
        /// Sets no container and selects no profiles, so members that read ProfileDevice or
        /// ProfileCommunication have nothing of this class's own to work on after this constructor
        /// alone.
        /// </summary>
        internal ISO15745ProfileContainerModularChildWrapper()
            : base() { }

        /// <summary>
        /// Constructor to create ISO15745ProfileContainerModularChildWrapper by using ISO15745ProfileContainer object.
        /// </summary>
        /// <param name="container">ISO15745ProfileContainer</param>
        internal ISO15745ProfileContainerModularChildWrapper(ISO15745ProfileContainer container)
        {
            // Checked first because both profile lookups below enumerate the container's profiles.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // Must be assigned before the two lookups, which read _container; if either profile is
            // missing, the lookup throws and no wrapper is created.
            this._container = container;
            this.ProfileDevice = GetDeviceProfile();
            this.ProfileCommunication = GetCommunicationProfile();
        }

        #endregion

        #region properties for modular child

        /// <summary>
        /// The cast holds when the wrapper was built from a container, since
        /// GetCommunicationProfile only returns a profile whose body is of this type or derives
        /// from it.
        /// </summary>
        private ProfileBody_CommunicationNetwork_Powerlink_Modular_Child ProfileBodyModularCommunication
        {
            get
            {
                return ((ProfileBody_CommunicationNetwork_Powerlink_Modular_Child)this.ProfileCommunication.ProfileBody);
            }
        }

        /// <summary>
        /// Same reasoning as the communication body: GetDeviceProfile only accepts a profile whose
        /// body can be cast to this type.
        /// </summary>
        private ProfileBody_Device_Powerlink_Modular_Child ProfileBodyModularDevice
        {
            get
            {
                return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileDevice.ProfileBody);
            }
        }

        /// <summary>
        /// The module management data under this device manager feeds both connectors and the host
        /// parameter set.
        /// </summary>
        internal t_DeviceManager_Modular_Child DeviceManagerModularChild
        {
            get
            {
                return this.ProfileBodyModularDevice.DeviceManager;
            }
        }

        /// <summary>
        /// May be null or empty; CreateDevdesc checks for both before creating any application
        /// parameters.
        /// </summary>
        internal t_ApplicationProcess[] ApplicationProcessModularChild
        {
            get
            {
                return this.ProfileBodyModularDevice.ApplicationProcess;
            }
        }

        #endregion

        #region overridden methods
        /// <summary>
        /// Gets the profile of device.
        /// </summary>
        /// <returns>Returns the Device profile.</returns>
        /// <exception cref="Exception">Throws exception while Getting Device profile.</exception>
        protected override ISO15745Profile GetDeviceProfile()
        {
            // Returns the first match in container order, so a later profile with a matching body
            // is ignored.
            foreach (ISO15745Profile isoProfile in this._container.ISO15745Profile)
            {
                // IsAssignableFrom also accepts bodies of types derived from the modular child
                // device body, not only that exact type.
                if (typeof(ProfileBody_Device_Powerlink_Modular_Child).IsAssignableFrom(isoProfile.ProfileBody.GetType()))
                {
                    return isoProfile;
                }
            }
            // Reached only when no profile in the container has a suitable body; the resource text
            // becomes the exception message.
            throw new Exception(Resources.DeviceProfileNotFound);
        }

        /// <summary>
        /// Gets the profile of communication.
        /// </summary>
        /// <returns>Returns the Communication profile.</returns>
        /// <exception cref="Exception">Throws exception while Getting Communication profile.</exception>
        protected override ISO15745Profile GetCommunicationProfile()
        {
            // Works like GetDeviceProfile but matches the modular child communication body and
            // throws a different resource message when nothing matches.
            foreach (ISO15745Profile isoProfile in this._container.ISO15745Profile)
            {
                if (typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Child).IsAssignableFrom(isoProfile.ProfileBody.GetType()))
                {
                    return isoProfile;
                }
            }
            throw new Exception(Resources.CommunicationProfileNotFound);
        }

        /// <summary>
        /// Gets the Type of the Wrapper.
        /// </summary>
        /// <returns>Returns the Type.</returns>
        public override int Type
        {
            // This value is also the connector type that AddChildConnector passes to
            // AddConnector2.
            get { return ConstantsPLCommon.CHILD_TYPE; }
        }

        /// <summary>
        /// Gets the product Name of the Device.
        /// </summary>
        /// <returns>Returns the product name.</returns>
        internal override string ProductName
        {
            get
            {
                // A missing product name yields an empty string, and CreateDevdesc hands that
                // value out as slaveDescriptionName.
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.productName == null)
                {
                    return string.Empty;
                }
                return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.productName.Value;
            }
        }

        /// <summary>
        /// Gets the product text of the Device.
        /// </summary>
        /// <returns>Returns the product text.</returns>
        internal override t_DeviceIdentityProductText ProductText
        {
            get { return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.productText; }
        }

        /// <summary>
        /// Gets the vendor name of the Device.
        /// </summary>
        /// <returns>Returns the vendor name.</returns>
        internal override string VendorName
        {
            get
            {
                // With no vendor name element, an empty string is returned instead of null.
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorName == null)
                {
                    return string.Empty;
                }
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorName == null)
                {
                    return string.Empty;
                }
                return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorName.Value;
            }
        }

        /// <summary>
        /// Gets the vendor Id of the Device.
        /// </summary>
        /// <returns>Returns the vendor Id.</returns>
        internal override string VendorId
        {
            get
            {
                // With no vendor ID element, an empty string is returned; otherwise the element's
                // Value text is passed through unchanged.
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorID == null)
                {
                    return string.Empty;
                }
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorID == null)
                {
                    return string.Empty;
                }
                return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.vendorID.Value;
            }
        }

        /// <summary>
        /// Gets the order number of the Device.
        /// </summary>
        /// <returns>Returns the order number.</returns>
        internal override string OrderNumber
        {
            get
            {
                // Both a null array and an empty array give an empty string, so the index [0]
                // below only runs when at least one entry exists.
                if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.orderNumber == null
                    || ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.orderNumber.Length == 0)
                {
                    return string.Empty;
                }
                // Only the first order number is reported; any further entries are not read.
                return ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.orderNumber[0].Value;
            }
        }

        /// <summary>
        /// Gets the complete list of version strings for the Device.
        /// </summary>
        /// <param name="isXdcFile">Flag to indicate if we are trying to get the version for an Xdc file (true) or an Xdd file (false)</param>
        /// <returns>Returns the version.</returns>
        internal override string GetVersionString(bool isXdcFile)
        {
            string versionString = string.Empty;
            // Without version elements a fixed placeholder is returned at once, and isXdcFile is
            // not applied to it.
            if (((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.version == null)
            {
                versionString = "HW = X.X FW = X.X SW = X.X FILE = X.X";
                return versionString;
            }
            // Each version adds "type=value " in array order. For example, HW 1.0 and FW 2.0 with
            // file version 01 give "HW=1.0 FW=2.0 FILE=01".
            foreach (t_version value in ((ProfileBody_Device_Powerlink_Modular_Child)this.ProfileBodyDevice).DeviceIdentity.version)
            {
                versionString += (value.versionType + "="
                                + value.Value + " ");
            }
            // The file version is appended after all version entries, so FILE always comes last
            // before the optional XDC tag.
            versionString += "FILE=" + this.ProfileBodyDevice.fileVersion;
            // For XDC files the example above becomes "HW=1.0 FW=2.0 FILE=01 XDC=01".
            if (isXdcFile)
            {
                versionString += " XDC=01";
            }
            return versionString;
        }

        /// <summary>
        /// Checks if an ExtensionObject referencing Group is mappable or not.
        /// </summary>
        /// <param name="stUniqueId">Unique Id.</param>
        /// <returns>Returns true if Referencing Group is mappable otherwise false.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when stUniqueId == null.</exception>
        internal override bool IsReferencingGroupMappable(string stUniqueId)
        {
            // IsNullOrEmpty means an empty string is rejected too, and still with
            // ArgumentNullException.
            if (string.IsNullOrEmpty(stUniqueId))
            {
                throw new ArgumentNullException("stUniqueId == null");
            }
            // Only items of the application layers extension type are searched; other items in the
            // communication body are skipped.
            foreach (object objApplicationLayers in this.ProfileBodyModularCommunication.Items)
            {
                if (typeof(t_ApplicationLayers_Extension).IsAssignableFrom(objApplicationLayers.GetType()))
                {
                    foreach (t_Object_Extension extensionObject in ((t_ApplicationLayers_Extension)objApplicationLayers).ObjectList.Object)
                    {
                        // A match is either the extension object's own uniqueIDRef or the
                        // uniqueIDRef of one of its sub-objects, and the search stops at the first
                        // hit.
                        if (extensionObject.uniqueIDRef == stUniqueId || GetSubObjectsWithUniqueId(extensionObject, stUniqueId) != null)
                        {
                            return true;
                        }
                    }
                }
            }
            // False covers a body with no extension application layers as well as one where no
            // object or sub-object carries the id.
            return false;
        }

        /// <summary>
        /// Gets t_Object_ExtensionSubObjects of Unique Id
        /// </summary>
        /// <param name="objExtension">Extension Object</param>
        /// <param name="stUniqueId">Unique Id</param>
        /// <returns>Returns SubObject</returns>
        /// <exception cref="ArgumentNullException">Thrown when stUniqueId == null</exception>
        private t_Object_ExtensionSubObject GetSubObjectsWithUniqueId(t_Object_Extension objExtension, string stUniqueId)
        {
            // Repeats the caller's check, so an empty id also throws here.
            if (string.IsNullOrEmpty(stUniqueId))
            {
                throw new ArgumentNullException("stUniqueId == null");
            }
            // An object without sub-objects is a normal case and simply yields no match.
            if (objExtension.SubObject == null)
            {
                return null;
            }
            // Returns the first sub-object whose uniqueIDRef is equal to the id, checked with
            // string equality.
            foreach (t_Object_ExtensionSubObject subObject in objExtension.SubObject)
            {
                if (subObject.uniqueIDRef == stUniqueId)
                {
                    return subObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Iterates through the list of Object_Extension to find the matched Object_ExtensionSubObject.
        /// </summary>
        /// <param name="stUniqueId">object's unique id</param>
        /// <returns>Returns the matched Object_ExtensionSubObject.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when stUniqueId == null.</exception>
        internal override t_Object_ExtensionSubObject GetSubObject(string stUniqueId)
        {
            // An empty id is rejected like a null one.
            if (string.IsNullOrEmpty(stUniqueId))
            {
                throw new ArgumentNullException("stUniqueId == null");
            }

            t_Object_ExtensionSubObject result = null;
            // Unlike IsReferencingGroupMappable, only sub-objects are compared here; an extension
            // object whose own uniqueIDRef matches is not returned.
            foreach (object objItems in this.ProfileBodyModularCommunication.Items)
            {
                if (typeof(t_ApplicationLayers_Extension).IsAssignableFrom(objItems.GetType()))
                {
                    foreach (t_Object_Extension extensionObject in ((t_ApplicationLayers_Extension)objItems).ObjectList.Object)
                    {
                        // The first extension object with a matching sub-object ends the search
                        // for all application layers.
                        result = GetSubObjectsWithUniqueId(extensionObject, stUniqueId);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            // Still null at this point, so callers must handle null as "not found".
            return result;
        }

        /// <summary>
        /// Creates a fresh builder and fills it. A later step depends on an earlier result: the
        /// host parameters are attached to the child connector, and the application parameters
        /// receive both the device and that connector.
        /// </summary>
        internal override IBuilder6 CreateDevdesc(string fileName, string fileExtension, out string slaveDescriptionName)
        {
            // Set before any build step, so the out value is assigned even if a later step throws.
            slaveDescriptionName = ProductName;
            IBuilder6 builder = APEEnvironment.CreateDeviceDescriptionBuilder();

            //creates node of Device
            IBuilderDevice2 device = AddDeviceInfo(builder, fileName, fileExtension);
            // Showing parameters in description order needs IBuilderDevice3; a device node that
            // lacks it stops the whole build with an exception.
            if (device is IBuilderDevice3)
            {
                ((IBuilderDevice3)device).SetShowParamsInDevDescOrder(true);
            }
            else
            {
                throw new Exception(Resources.CODESYSVersionNotSupported);
            }
            //creates node of child connector
            IBuilderConnector2 childConnector = AddChildConnector(builder, device);
            //creates types in devdesc
            AddTypes(builder);
            //creates all parameters
            CreateChildHostParameterSet(builder, childConnector);
            //calls AddParentConnector method
            if (GenerateParentConnector())
            {
                // GenerateParentConnector is evaluated again inside AddParentConnector, so the
                // connector is only created when both calls return true.
                AddParentConnector(builder, device);
            }

            // Without application processes, no ParameterManager is created and the description
            // holds only the connectors, the enum and the host parameters.
            t_ApplicationProcess[] childApplicationProcess = ProfileBodyModularDevice.ApplicationProcess;
            if (childApplicationProcess != null && childApplicationProcess.Length > 0)
            {
                //creates a parameter manager
                ParameterManager paramManager = new ParameterManager(this, builder, device);
                // creates all params with respect to application processes
                foreach (t_ApplicationProcess appProcess in childApplicationProcess)
                {
                    // One ParameterManager serves all application processes in array order, and
                    // each call gets the same child connector.
                    paramManager.CreateChildProfileParameters(appProcess, childConnector);
                }
            }
            // Runs only after a build has got this far; an exception in an earlier step leaves the
            // type list as it was.
            ParameterHelper.ClearTypeList();
            return builder;
        }

        /// <summary>
        /// Adds all predefined static enums to the devdesc
        /// </summary>
        /// <param name="builder"></param>
        private void AddTypes(IBuilder6 builder)
        {
            // Declares an enum type with a BYTE base type that has exactly two entries, position
            // and manual.
            IBuilderEnumType moduleAddressing = builder.AddEnumType("t_ENUM_moduleAddressing", ConstantsTypesSection.BasetypeValue_BYTE);
            IBuilderValueType position = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            // Entry values are fixed: position is 1 and manual below is 2.
            position.SetDefaultValue("1");
            IBuilderStringRef stringRefPosition = builder.AddStringRef(null, "position", "position");
            moduleAddressing.AddEnum("position", position, stringRefPosition);
            IBuilderValueType manual = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            manual.SetDefaultValue("2");
            IBuilderStringRef stringRefManual = builder.AddStringRef(null, "manual", "manual");
            moduleAddressing.AddEnum("manual", manual, stringRefManual);
        }

        /// <summary>
        /// Adds parent connector.
        /// </summary>
        /// <param name="builder">IBuilder6 to build.</param>
        /// <param name="device">Device where to add the connector.</param>
        /// <returns>IBuilderConnector created.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when builder == null or device ==null</exception>
        private IBuilderConnector2 AddParentConnector(IBuilder6 builder, IBuilderDevice2 device)
        {
            // Both arguments are checked even though CreateDevdesc always passes the builder it
            // created and the device from AddDeviceInfo.
            if (builder == null)
            {
                throw new ArgumentNullException("builder == null");
            }
            if (device == null)
            {
                throw new ArgumentNullException("device == null");
            }
            IBuilderConnector2 connector = null;
            // When the child's own module type is listed in moduleTypeList, no parent connector is
            // added and null is returned.
            if (GenerateParentConnector())
            {
                // The interface name is the first listed module type that differs from the child's
                // own type. For types ["A","B"] and own type "C", the name is "A".
                string stModuleType = DeviceManagerModularChild.moduleManagement.Item.type;
                string interfaceName = GetParentConnectorInterfaceName(stModuleType);
                // The global interface joins the prefix and name with a dot, for example
                // PREFIX_INTERFACE + ".A".
                string globalInterface = ConstantsConnectorSection.PREFIX_INTERFACE + "." + interfaceName;
                IBuilderVarAdapter adapter1 = device.CreateVarAdapter();
                // The parent connector uses a variable adapter, while the child connector uses a
                // slot adapter.
                connector = device.AddConnector2(ConstantsPLCommon.CHILD_PARENTCONNECTOR_TYPE, globalInterface,
                                                            adapter1);
                // Connector IDs are fixed per role: the child connector is 1 and the parent
                // connector is 2. The parent connector is explicit and the child connector is not.
                connector.SetConnectorId(2);
                connector.SetExplicit(true);
                connector.SetConnectorRole(ConnectorRole.Parent);
                IBuilderStringRef interfaceRef = builder.AddStringRef(null, interfaceName, interfaceName);
                connector.SetInterfaceName(interfaceRef);
            }
            return connector;
        }

        /// <summary>
        /// Adds child connector.
        /// </summary>
        /// <param name="builder">IBuilder6 to build.</param>
        /// <param name="device">Device where to add the connector.</param>
        /// <returns>IBuilderConnector created.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when builder == null or device ==null</exception>
        private IBuilderConnector2 AddChildConnector(IBuilder6 builder, IBuilderDevice2 device)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder == null");
            }
            if (device == null)
            {
                throw new ArgumentNullException("device == null");
            }
            // The child connector's interface is built from the child's own module type, whereas
            // the parent connector's interface is built from a different listed type.
            string stModuleType = DeviceManagerModularChild.moduleManagement.Item.type;
            string globalInterface = ConstantsConnectorSection.PREFIX_INTERFACE + "." + stModuleType;

            IBuilderSlotAdapter adapter = device.CreateSlotAdapter(1, false);
            // The connector type comes from the Type property, so it is
            // ConstantsPLCommon.CHILD_TYPE for this wrapper.
            IBuilderConnector2 connector = device.AddConnector2(this.Type, globalInterface, adapter);
            connector.SetConnectorId(1);
            connector.SetExplicit(false);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetHostPath(-1); // dynamic host parameterset
            IBuilderStringRef interfaceRef = builder.AddStringRef(null, stModuleType, stModuleType);
            connector.SetInterfaceName(interfaceRef);

            return connector;
        }

        /// <summary>
        /// Checks whether the parent connector must be generated.
        /// </summary>
        /// <returns>true if connector must be added.</returns>
        private bool GenerateParentConnector()
        {
            // Returns true when the child's own module type is not in the list. An empty list also
            // gives true, and then GetParentConnectorInterfaceName finds no entry and throws
            // InvalidOperationException.
            moduleType[] typeArray = DeviceManagerModularChild.moduleManagement.Item.moduleTypeList;
            string stModType = DeviceManagerModularChild.moduleManagement.Item.type;
            foreach (moduleType mt in typeArray)
            {
                if (mt.type == stModType)
                {
                    return false;
                }
            }
            // Only reached after every listed type has been compared with the child's own type.
            return true;
        }

        /// <summary>
        /// Gets the name of parent connector.
        /// </summary>
        /// <param name="st"></param>
        /// <returns></returns>
        private string GetParentConnectorInterfaceName(string st)
        {
            // CreateDevdesc calls this only after GenerateParentConnector has returned true, so
            // the argument is not in the list and the first entry is returned.
            foreach (moduleType type in DeviceManagerModularChild.moduleManagement.Item.moduleTypeList)
            {
                if (type.type != st)
                {
                    return type.type;
                }
            }
            // Thrown when the list is empty or every entry equals the given type.
            throw new System.InvalidOperationException("No suitable module Type.");
        }

        internal override LList<t_Object> GetOdListParamData(ODSection odSection)
        {
            // Adds nothing to the base class; the result is the base result for the same section.
            return base.GetOdListParamData(odSection);
        }

        private void CreateChildHostParameterSet(IBuilder builder, IBuilderConnector2 connector)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder == null");
            }

            if (connector == null)
            {
                throw new ArgumentNullException("connector == null");
            }

            // One variable is reused for every ID. The fixed IDs are assigned before each block,
            // and the file entries count up from the last fixed one.
            int parameterID;

            //Set moduleAddressing, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230017
            parameterID = 134230017;
            // Each value read below comes from the same module management item as the connectors.
            t_moduleAddressingChild moduleAddressingChild = DeviceManagerModularChild.moduleManagement.Item.moduleAddressing;
            IBuilderValueType moduleAddressingValueType;
            IBuilderStringRef moduleAddressingDisplayName;

            moduleAddressingValueType = builder.CreateValueType(ConstantsTypesSection.LocalTypeEnum_MODULEADDRESSING);
            // The default value is the ToString text of the addressing value from the profile.
            moduleAddressingValueType.SetDefaultValue(moduleAddressingChild.ToString());
            moduleAddressingDisplayName = builder.AddStringRef(null, "moduleAddressing", "moduleAddressing");
            IBuilderParameter param1 = connector.AddParameter(parameterID, ConstantsTypesSection.LocalTypeEnum_MODULEADDRESSING, moduleAddressingDisplayName, moduleAddressingValueType);
            param1.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param1.SetAttributeOnlineAccess(AccessRight.None);
            param1.SetAttributeDownload(false);
            param1.SetAttributeChannel(ChannelType.None);
            param1.SetAttributeFunctional(false);

            // Set minAddress, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230018
            parameterID = 134230018;
            // The address, position and count limits are DWORD parameters whose defaults are the
            // profile's strings, passed through unchanged.
            string minAddress = DeviceManagerModularChild.moduleManagement.Item.minAddress;
            IBuilderValueType minAddressValueType;
            IBuilderStringRef minAddressDisplayName;

            minAddressValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_DWORD);
            minAddressValueType.SetDefaultValue(minAddress);
            minAddressDisplayName = builder.AddStringRef(null, "minAddress", "minAddress");
            IBuilderParameter param2 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_DWORD, minAddressDisplayName, minAddressValueType);
            param2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param2.SetAttributeOnlineAccess(AccessRight.None);
            param2.SetAttributeDownload(false);
            param2.SetAttributeChannel(ChannelType.None);
            param2.SetAttributeFunctional(false);

            // Set maxAddress, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230019
            parameterID = 134230019;
            string maxAddress = DeviceManagerModularChild.moduleManagement.Item.maxAddress;
            IBuilderValueType maxAddressValueType;
            IBuilderStringRef maxAddressDisplayName;

            maxAddressValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_DWORD);
            maxAddressValueType.SetDefaultValue(maxAddress);
            maxAddressDisplayName = builder.AddStringRef(null, "maxAddress", "maxAddress");
            IBuilderParameter param3 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_DWORD, maxAddressDisplayName, maxAddressValueType);
            param3.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param3.SetAttributeOnlineAccess(AccessRight.None);
            param3.SetAttributeDownload(false);
            param3.SetAttributeChannel(ChannelType.None);
            param3.SetAttributeFunctional(false);

            // Set minPosition, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230020 
            parameterID = 134230020;
            string minPosition = DeviceManagerModularChild.moduleManagement.Item.minPosition;
            IBuilderValueType minPositionValueType;
            IBuilderStringRef minPositionDisplayName;

            minPositionValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_DWORD);
            minPositionValueType.SetDefaultValue(minPosition);
            minPositionDisplayName = builder.AddStringRef(null, "minPosition", "minPosition");
            IBuilderParameter param4 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_DWORD, minPositionDisplayName, minPositionValueType);
            param4.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param4.SetAttributeOnlineAccess(AccessRight.None);
            param4.SetAttributeDownload(false);
            param4.SetAttributeChannel(ChannelType.None);
            param4.SetAttributeFunctional(false);

            // Set maxPosition, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230021
            parameterID = 134230021;
            string maxPosition = DeviceManagerModularChild.moduleManagement.Item.maxPosition;
            IBuilderValueType maxPositionValueType;
            IBuilderStringRef maxPositionDisplayName;

            maxPositionValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_DWORD);
            maxPositionValueType.SetDefaultValue(maxPosition);
            maxPositionDisplayName = builder.AddStringRef(null, "maxPosition", "maxPosition");
            IBuilderParameter param5 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_DWORD, maxPositionDisplayName, maxPositionValueType);
            param5.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param5.SetAttributeOnlineAccess(AccessRight.None);
            param5.SetAttributeDownload(false);
            param5.SetAttributeChannel(ChannelType.None);
            param5.SetAttributeFunctional(false);

            // Set maxCount, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with 134230022
            parameterID = 134230022;
            // The maxCount ID is also the starting point for the file list IDs below.
            string maxCount = DeviceManagerModularChild.moduleManagement.Item.maxCount;
            IBuilderValueType maxCountValueType;
            IBuilderStringRef maxCountDisplayName;

            maxCountValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_DWORD);
            maxCountValueType.SetDefaultValue(maxCount);
            maxCountDisplayName = builder.AddStringRef(null, "maxCount", "maxCount");
            IBuilderParameter param6 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_DWORD, maxCountDisplayName, maxCountValueType);
            param6.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param6.SetAttributeOnlineAccess(AccessRight.None);
            param6.SetAttributeDownload(false);
            param6.SetAttributeChannel(ChannelType.None);
            param6.SetAttributeFunctional(false);

            // Set fileList, must be PARAMETERACCESSTYPE_IMPORT_STR {Offline Read Access Online None} with consecutive ids
            foreach (file file in DeviceManagerModularChild.moduleManagement.Item.fileList)
            {
                // Incremented before use, so the first file gets 134230023, the second 134230024,
                // and so on. With no files, no IDs after 134230022 are used.
                parameterID++;

                IBuilderValueType fileValueType;
                IBuilderStringRef fileDisplayName;

                fileValueType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_STRING);
                // Each file's default value is its URI string, and the files keep the order of the
                // list.
                fileValueType.SetDefaultValue(file.URI);
                // Every file parameter gets the display name "fileList"; only the ID tells the
                // entries apart.
                fileDisplayName = builder.AddStringRef(null, "fileList", "fileList");
                IBuilderParameter param7 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_STRING, fileDisplayName, fileValueType);
                param7.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                param7.SetAttributeOnlineAccess(AccessRight.None);
                param7.SetAttributeDownload(false);
                param7.SetAttributeChannel(ChannelType.None);
                param7.SetAttributeFunctional(false);
            }

            // Set Address, must be PARAMETERACCESSTYPE_IMPORT_DATA {Offline WriteImport Access Online None Download} with 134221825
            parameterID = 134221825;
            // The Address and Position parameters are given no value type, so no default value is
            // set for them, unlike the parameters above.
            IBuilderStringRef parameterDisplayName1;
            parameterDisplayName1 = builder.AddStringRef(null, "Address", "Address");
            IBuilderParameter param8 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_UDINT, parameterDisplayName1, null);
            // Address is the only parameter here that can be written offline, and only through
            // import; like Position it is set to download.
            param8.SetAttributeOfflineAccess(AccessRight.WriteImportOnly);
            param8.SetAttributeOnlineAccess(AccessRight.None);
            param8.SetAttributeDownload(true);
            param8.SetAttributeChannel(ChannelType.None);
            param8.SetAttributeFunctional(false);

            // Set Position, must be PARAMETERACCESSTYPE_IMPORT_DATA {Offline Read Access Online None Download} with 134221826
            parameterID = 134221826;
            IBuilderStringRef parameterDisplayName2;
            parameterDisplayName2 = builder.AddStringRef(null, "Position", "Position");
            IBuilderParameter param9 = connector.AddParameter(parameterID, ConstantsTypesSection.BasetypeValue_UDINT, parameterDisplayName2, null);
            // Position is read-only offline, yet it is marked for download like Address.
            param9.SetAttributeOfflineAccess(AccessRight.ReadOnly);
            param9.SetAttributeOnlineAccess(AccessRight.None);
            param9.SetAttributeDownload(true);
            param9.SetAttributeChannel(ChannelType.None);
            param9.SetAttributeFunctional(false);
        }
        #endregion
    }
}
