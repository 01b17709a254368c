/*
 * Wraps a parsed ISO 15745 profile container for a modular head device. The constructor picks out
 * its device and communication profiles. The identity properties read fields from the device
 * profile body, while the object-dictionary, feature and data-type queries read the communication
 * profile body. CreateDevdesc drives a device description builder through a fixed sequence of
 * steps, including one parent connector per module interface, which AddParentConnectors builds
 * with ParameterManager. ParameterData is a read-only name, type and value record that the feature
 * queries return in lists.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using MelnoRio.Powerlink.Properties;
    using Powerlink_MainImport;
    using _3S.CoDeSys.DeviceObject;
    using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
    using _3S.CoDeSys.Utilities;

    /// <summary>
    /// Object wrapper for ISO15745ProfileContainer XDD/XDC objects
    /// </summary>
    internal class ISO15745ProfileContainerModularHeadWrapper : ISO15745ProfileContainerWrapper
    {
        #region Constructorss
        /// <summary>
        /// Initializes a new instance of the <see cref="ISO15745ProfileContainerModularHeadWrapper"/> class.
        /// </summary>
        internal ISO15745ProfileContainerModularHeadWrapper(ISO15745ProfileContainer container)
            : base()
        {
            // The container is checked before anything else because both profile lookups below
            // iterate over it.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // The container must be stored before the two lookups run, since GetDeviceProfile and
            // GetCommunicationProfile both read _container.
            _container = container;
            // Either lookup throws when its profile is missing, so a constructed wrapper always
            // has a device profile whose body is a modular head device body and a communication
            // profile whose body is a modular head communication body.
            this.ProfileDevice = this.GetDeviceProfile();
            this.ProfileCommunication = this.GetCommunicationProfile();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of the device profile body that the device manager and CreateDevdesc read
        /// from.
        /// </summary>
        private ProfileBody_Device_Powerlink_Modular_Head ProfileBodyModularDevice
        {
            get
            {
                // ProfileDevice is chosen in the constructor by GetDeviceProfile, which only
                // accepts profiles whose body is assignable to this type, so this cast holds for
                // the profile picked there.
                return (ProfileBody_Device_Powerlink_Modular_Head)this.ProfileDevice.ProfileBody;
            }
        }

        /// <summary>
        /// Exposes the modular head device manager, whose module management interface list
        /// AddParentConnectors walks to build parent connectors.
        /// </summary>
        internal t_DeviceManager_Modular_Head DeviceManagerModularHead
        {
            get
            {
                return this.ProfileBodyModularDevice.DeviceManager;
            }
        }
        #endregion Properties

        /// <summary>
        /// Gets the Device Profile of the Modular Head Object
        /// </summary>
        /// <returns>Device Profile</returns>
        protected override ISO15745Profile GetDeviceProfile()
        {
            // Scans the profiles in container order and returns the first one whose body is a
            // modular head device body. A profile with a null body would fail at GetType, so every
            // profile is expected to carry a body.
            foreach (ISO15745Profile profile in _container.ISO15745Profile)
            {
                if (typeof(ProfileBody_Device_Powerlink_Modular_Head).IsAssignableFrom(profile.ProfileBody.GetType()))
                {
                    return profile;
                }
            }
            // Reached only when no profile matched, including when the container holds no
            // profiles; the message comes from the resource table.
            throw new Exception(Resources.DeviceProfileNotFound);
        }
        /// <summary>
        /// Gets the Communication Profile of the Modular Head Object
        /// </summary>
        /// <returns>Communication Profile</returns>
        protected override ISO15745Profile GetCommunicationProfile()
        {
            // Same first-match scan as GetDeviceProfile, but for the modular head communication
            // network body; any later matching profile is ignored.
            foreach (ISO15745Profile profile in _container.ISO15745Profile)
            {
                if (typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Head).IsAssignableFrom(profile.ProfileBody.GetType()))
                {
                    return profile;
                }
            }

            // Reached when no communication profile of the modular head type exists. Because the
            // constructor calls this, construction fails with this message.
            throw new Exception(Resources.CommunicationProfileNotFound);
        }

        #region Access properties
        /// <summary>
        /// Get Product name
        /// </summary>
        internal override string ProductName
        {
            get
            {
                // A missing product name is turned into an empty string, so CreateDevdesc, which
                // takes the slave description name from here, never receives null.
                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.productName == null)
                {
                    return string.Empty;
                }
                // Returns the text value of the productName element, not the element object.
                return ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.productName.Value;
            }
        }
        /// <summary>
        /// Get Product Text
        /// </summary>
        internal override t_DeviceIdentityProductText ProductText
        {
            get
            {
                // Returned as is, so callers get null when the identity has no product text and
                // must handle that themselves.
                return ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.productText;
            }
        }
        /// <summary>
        /// Get Vendor name
        /// </summary>
        internal override string VendorName
        {
            get
            {
                // A missing vendor name yields an empty string rather than null.
                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorName == null)
                    return string.Empty;
                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorName == null)
                    return string.Empty;

                return ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorName.Value;
            }
        }
        /// <summary>
        /// Get Vendor ID
        /// </summary>
        internal override string VendorId
        {
            get
            {
                // A missing vendor ID yields an empty string rather than null.
                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorID == null)
                    return string.Empty;

                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorID == null)
                    return string.Empty;

                // The ID is returned as the raw element text, without parsing it into a number.
                return ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.vendorID.Value;
            }
        }
        /// <summary>
        /// Get Order Number
        /// </summary>
        internal override string OrderNumber
        {
            get
            {
                // Order numbers are held as an array. Both a null array and an empty one map to an
                // empty string, which keeps the index 0 read below in range.
                if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.orderNumber == null ||
                   ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.orderNumber.Length == 0)
                    return string.Empty;
                // Only the first order number is reported, and any further entries are ignored.
                return ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.orderNumber[0].Value;
            }
        }
        #endregion
        #region Methods
        #region General purpose

        /// <summary>
        /// Gets the Version String from file header.
        /// </summary>
        /// <returns>Version string in 'HW=1.0 DF=1.0' format</returns>
        internal override string GetVersionString(bool isXdcFile)
        {
            // Starts empty and gains one "type=value " piece per version entry, in the order the
            // entries appear in the device identity.
            string version = string.Empty;
            // Without version entries a fixed placeholder string is returned. In that case
            // fileVersion is not read and isXdcFile has no effect.
            if (((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.version == null)
            {
                version = "HW = X.X FW = X.X SW = X.X FILE = X.X";
                return version;
            }
            // Example: entries HW 1.0 and FW 2.1, fileVersion 1.0 and isXdcFile true give "HW=1.0
            // FW=2.1 FILE=1.0 XDC=01". The trailing space after each entry separates it from the
            // next piece.
            foreach (t_version ver in ((ProfileBody_Device_Powerlink_Modular_Head)this.ProfileBodyDevice).DeviceIdentity.version)
            {
                version += ver.versionType + "=" + ver.Value + " ";
            }
            // The file version comes from the device profile body and is always appended once
            // version entries exist, even when the array is empty.
            version += "FILE=" + this.ProfileBodyDevice.fileVersion;

            // Only configuration files get the extra XDC marker at the end.
            if (isXdcFile) version += " XDC=01";
            return version;
        }
        #endregion

        #region DevDesc
        /// <summary>
        /// Creates the device description.
        /// </summary>
        /// <param name="fileName">Name of the XDD file.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="slaveDescriptionName">Name of the slave description.</param>
        /// <returns>IBuilder6 object containing device description.</returns>
        internal override IBuilder6 CreateDevdesc(string fileName, string fileExtension, out string slaveDescriptionName)
        {
            // The out name is set first so it is assigned before any exception further down can
            // leave the method.
            slaveDescriptionName = this.ProductName;
            // A fresh builder is created for each call, so repeated calls produce independent
            // descriptions.
            IBuilder6 builder = APEEnvironment.CreateDeviceDescriptionBuilder();
            IBuilderDevice2 device = AddDeviceInfo(builder, fileName, fileExtension);
            // Parameters must be shown in description order, and that setting exists only on
            // IBuilderDevice3. Older device builder interfaces therefore end the build with an
            // exception.
            if (device is IBuilderDevice3)
            {
                ((IBuilderDevice3)device).SetShowParamsInDevDescOrder(true);
            }
            else
            {
                throw new Exception(Resources.CODESYSVersionNotSupported);
            }

            // The Powerlink connector returned here is the parent for the node ID parameter, the
            // object dictionary, the child profile parameters and the mapping parameters added
            // below.
            IBuilderConnector2 powerlinkConnector = AddConnector(builder, device);
			// Adds one parent connector per module interface. Its result array is not used here;
			// the connectors stay registered on the device through the builder.
			AddParentConnectors(builder,device);
            // Types are added before any parameter nodes that may refer to them.
            AddTypes(builder);
            AddParameterNodeId(builder, powerlinkConnector);
            AddObjectDictionary(builder, powerlinkConnector);
            // Application processes are optional in the profile. When the array is null or empty,
            // no child profile parameters are created and the build continues with mapping
            // parameters.
            t_ApplicationProcess[] applicationProcessList = this.ProfileBodyModularDevice.ApplicationProcess;
            if (applicationProcessList != null && applicationProcessList.Length > 0)
            {
                // One ParameterManager is shared by all application processes, so every child
                // profile parameter is attached to the same builder, device and Powerlink
                // connector.
                ParameterManager parameterManager = new ParameterManager(this, builder, device);
                foreach (t_ApplicationProcess applicationProcess in applicationProcessList)
                {
                    parameterManager.CreateChildProfileParameters(applicationProcess, powerlinkConnector);
                }
            }
            // The shared type list in ParameterHelper is cleared after the child profile
            // parameters are created and before the mapping parameters are added, so list entries
            // from this pass do not remain for later builds.
            ParameterHelper.ClearTypeList();
            AddMappingParameters(builder, powerlinkConnector);

            // The caller receives the completed builder. Exceptions from earlier steps propagate
            // out, and nothing is returned in that case.
            return builder;
        }
        #endregion

        #region XDC Data

        /// <summary>
        /// Gets the od list parameters data based on the selected objects subsections.
        /// </summary>
        /// <param name="odSection">type of the object subsection selected.</param>
        /// <returns>List containing the parameter names and datatypes according to the selection.</returns>
        internal override LList<t_Object> GetOdListParamData(ODSection odSection)
        {
            // The section filtering is done by GetOdListParamDataFromHead; this method only
            // converts the filtered head objects into plain object entries.
            LList<t_Object_Extension_Head> llObjExt = this.GetOdListParamDataFromHead(odSection);
            LList<t_Object> llObj = new LList<t_Object>();

            // Cast t_obj_Extension_Head into t_Object
            foreach (t_Object_Extension_Head objExt in llObjExt)
            {
                // Each head object is copied field by field into a new t_Object. Fields not
                // assigned here keep their defaults, so a field added to either type must also be
                // added to this list to carry over.
                t_Object obj = new t_Object();
                obj.accessType = objExt.accessType;
                obj.accessTypeSpecified = objExt.accessTypeSpecified;
                obj.actualValue = objExt.actualValue;
                obj.dataType = objExt.dataType;
                obj.defaultValue = objExt.defaultValue;
                obj.denotation = objExt.denotation;
                obj.highLimit = objExt.highLimit;
                obj.index = objExt.index;
                obj.lowLimit = objExt.lowLimit;
                obj.name = objExt.name;
                obj.objectType = objExt.objectType;
                obj.objFlags = objExt.objFlags;
                obj.PDOmapping = objExt.PDOmapping;
                obj.PDOmappingSpecified = objExt.PDOmappingSpecified;
                obj.subNumber = objExt.subNumber;
                obj.subNumberSpecified = objExt.subNumberSpecified;

                // When the head object has no sub-objects, the new object's SubObject is left
                // unassigned instead of being set to an empty array.
                if (objExt.SubObject != null)
                {
                    List<t_ObjectSubObject> llSubObj = new List<t_ObjectSubObject>();
                    // Sub-objects are converted in their original order, so the resulting array
                    // keeps the same order.
                    foreach (t_Object_Extension_HeadSubObject subObject in objExt.SubObject)
                    {
                        t_ObjectSubObject subObj = new t_ObjectSubObject();
                        subObj.accessType = subObject.accessType;
                        subObj.accessTypeSpecified = subObject.accessTypeSpecified;
                        subObj.actualValue = subObject.actualValue;
                        subObj.dataType = subObject.dataType;
                        subObj.defaultValue = subObject.defaultValue;
                        subObj.denotation = subObject.denotation;
                        subObj.highLimit = subObject.highLimit;
                        subObj.subIndex = subObject.subIndex;
                        subObj.lowLimit = subObject.lowLimit;
                        subObj.name = subObject.name;
                        subObj.objectType = subObject.objectType;
                        subObj.objFlags = subObject.objFlags;
                        subObj.PDOmapping = subObject.PDOmapping;
                        subObj.PDOmappingSpecified = subObject.PDOmappingSpecified;
                        llSubObj.Add(subObj);
                    }

                    obj.SubObject = llSubObj.ToArray();
                }
                // The unique ID reference is copied after the sub-objects but belongs to the
                // parent object; the result list keeps the order of the filtered input.
                obj.uniqueIDRef = objExt.uniqueIDRef;
                llObj.Add(obj);
            }

            return llObj;
        }

        /// <summary>
        /// Gets the od list parameters data based on the selected objects subsections for the Head module.
        /// </summary>
        /// <param name="odSection">type of the object subsection selected.</param>
        /// <returns>List containing the parameter names and datatypes according to the selection.</returns>
        internal LList<t_Object_Extension_Head> GetOdListParamDataFromHead(ODSection odSection)
        {
            // Starts as an empty list, so a profile without a modular head application layers item
            // yields an empty result rather than null.
            LList<t_Object_Extension_Head> llObjHead = new LList<t_Object_Extension_Head>();
            ProfileBody_CommunicationNetwork_Powerlink_Modular_Head bodyPCNModHead = (ProfileBody_CommunicationNetwork_Powerlink_Modular_Head)_profileCommunication.ProfileBody;
            // Only the first application layers item of the modular head type is used, because
            // every switch branch returns.
            foreach (object obj in bodyPCNModHead.Items)
            {
                if (typeof(t_ApplicationLayers_Modular_Head).IsAssignableFrom(obj.GetType()))
                {
                    // The object list and its Object array are read without null checks, so a
                    // matching application layers item must carry both.
                    t_ApplicationLayers_Modular_HeadObjectList objHeadList = (obj as t_ApplicationLayers_Modular_Head).ObjectList;
                    // Sections are chosen by the first byte of each object's index, and each
                    // object needs at least one index byte. Communication takes 0 to 31,
                    // manufacturer-specific 32 to 95, standardised device 96 to 159, standardised
                    // interface 160 to 191, and All takes 0 to 191.
                    switch (odSection)
                    {
                        case ODSection.CommunicationPA:
                            llObjHead = objHeadList.Object.Where(x => x.index[0] < 32).ToLList();
                            return llObjHead;
                        case ODSection.ManufacturerSpecificPA:
                            // Example: an object whose first index byte is 40 is not below 32, but
                            // it is at least 32 and below 96, so it lands only in this
                            // manufacturer-specific result and in All.
                            llObjHead = objHeadList.Object.Where(x => x.index[0] >= 32 && x.index[0] < 96).ToLList();
                            return llObjHead;
                        case ODSection.StandardisedDevicePA:
                            llObjHead = objHeadList.Object.Where(x => x.index[0] >= 96 && x.index[0] < 160).ToLList();
                            return llObjHead;
                        case ODSection.StandardisedInterfacePA:
                            llObjHead = objHeadList.Object.Where(x => x.index[0] >= 160 && x.index[0] < 192).ToLList();
                            return llObjHead;
                        case ODSection.All:
                            // All is the union of the four bands above. Objects whose first index
                            // byte is 192 or higher are left out of every section.
                            llObjHead = objHeadList.Object.Where(x => x.index[0] >= 0 && x.index[0] < 192).ToLList();
                            return llObjHead;
                        default:
                            // Section values without a case get an empty list.
                            return llObjHead;
                    }
                }
            }

            return llObjHead;
        }
        /// <summary>
        /// Gets the cn features parameters data.
        /// </summary>
        /// <returns>List containing the parameter names and datatypes according to the selection.</returns>
        internal override LList<ParameterData> GetCNFeaturesParamData()
        {
            // Each network management item found adds three CN feature entries. No such item gives
            // an empty list, and several items add the three entries once per item.
            LList<ParameterData> llParams = new LList<ParameterData>();

            foreach (object obj in ((ProfileBody_CommunicationNetwork_Powerlink_Modular_Head)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(t_NetworkManagement).IsAssignableFrom(obj.GetType()))
                {
                    // CNFeatures is read without a null check, so each network management item
                    // must carry it.
                    t_CNFeatures cnFeatures = (obj as t_NetworkManagement).CNFeatures;
                    // Each entry pairs the literal feature name with a base type constant and the
                    // feature's ToString text as its default value.
                    llParams.Add(new ParameterData("DLLCNFeatureMultiplex", ConstantsTypesSection.BasetypeValue_BOOL, cnFeatures.DLLCNFeatureMultiplex.ToString()));
                    llParams.Add(new ParameterData("DLLCNPResChaining", ConstantsTypesSection.BasetypeValue_BOOL, cnFeatures.DLLCNPResChaining.ToString()));
                    llParams.Add(new ParameterData("NMTCNSoC2PReq", ConstantsTypesSection.BasetypeValue_UINT, cnFeatures.NMTCNSoC2PReq.ToString()));
                }
            }

            return llParams;
        }

        /// <summary>
        /// Gets the general features parameters data.
        /// </summary>
        /// <returns>List containing the parameter names and datatypes according to the selection.</returns>
        internal override LList<ParameterData> GetGeneralFeaturesParamData()
        {
            // Same pattern as GetCNFeaturesParamData. Each network management item appends the
            // full fixed list of general features below, in this order.
            LList<ParameterData> llParams = new LList<ParameterData>();

            foreach (object obj in ((ProfileBody_CommunicationNetwork_Powerlink_Modular_Head)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(t_NetworkManagement).IsAssignableFrom(obj.GetType()))
                {
                    // GeneralFeatures is read without a null check, so each network management
                    // item must carry it.
                    t_GeneralFeatures generalFeatures = (obj as t_NetworkManagement).GeneralFeatures;

                    // Each feature name is a string literal that must match the field read in the
                    // same line, and the type constant next to it sets the type recorded for that
                    // entry.
                    llParams.Add(new ParameterData("CFMConfigManager", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.CFMConfigManager.ToString()));
                    llParams.Add(new ParameterData("DLLErrBadPhysMode", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.DLLErrBadPhysMode.ToString()));
                    llParams.Add(new ParameterData("DLLErrMacBuffer", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.DLLErrMacBuffer.ToString()));
                    llParams.Add(new ParameterData("DLLFeatureCN", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.DLLFeatureCN.ToString()));
                    llParams.Add(new ParameterData("DLLFeatureMN", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.DLLFeatureMN.ToString()));
                    llParams.Add(new ParameterData("NMTBootTimeNotActive", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTBootTimeNotActive.ToString()));
                    llParams.Add(new ParameterData("NMTCycleTimeGranularity", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTCycleTimeGranularity.ToString()));
                    llParams.Add(new ParameterData("NMTCycleTimeMax", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTCycleTimeMax.ToString()));
                    llParams.Add(new ParameterData("NMTCycleTimeMin", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTCycleTimeMin.ToString()));
                    llParams.Add(new ParameterData("NMTEmergencyQueueSize", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTEmergencyQueueSize.ToString()));
                    llParams.Add(new ParameterData("NMTErrorEntries", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTErrorEntries.ToString()));
                    llParams.Add(new ParameterData("NMTFlushArpEntry", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTFlushArpEntry.ToString()));
                    llParams.Add(new ParameterData("NMTNetHostNameSet", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTNetHostNameSet.ToString()));
                    llParams.Add(new ParameterData("NMTMaxCNNodeID", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.NMTMaxCNNodeID.ToString()));
                    llParams.Add(new ParameterData("NMTMaxCNNumber", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.NMTMaxCNNumber.ToString()));
                    llParams.Add(new ParameterData("NMTMaxHeartbeats", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.NMTMaxHeartbeats.ToString()));
                    llParams.Add(new ParameterData("NMTNodeIDByHW", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTNodeIDByHW.ToString()));
                    llParams.Add(new ParameterData("NMTProductCode", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTProductCode.ToString()));
                    llParams.Add(new ParameterData("NMTPublishActiveNodes", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishActiveNodes.ToString()));
                    llParams.Add(new ParameterData("NMTPublishConfigNodes", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishConfigNodes.ToString()));
                    llParams.Add(new ParameterData("NMTPublishEmergencyNew", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishEmergencyNew.ToString()));
                    llParams.Add(new ParameterData("NMTPublishNodeState", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishNodeState.ToString()));
                    llParams.Add(new ParameterData("NMTPublishOperational", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishOperational.ToString()));
                    llParams.Add(new ParameterData("NMTPublishPreOp1", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishPreOp1.ToString()));
                    llParams.Add(new ParameterData("NMTPublishPreOp2", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishPreOp2.ToString()));
                    llParams.Add(new ParameterData("NMTPublishReadyToOp", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishReadyToOp.ToString()));
                    llParams.Add(new ParameterData("NMTPublishStopped", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishStopped.ToString()));
                    llParams.Add(new ParameterData("NMTPublishTime", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NMTPublishTime.ToString()));
                    llParams.Add(new ParameterData("NMTRevisionNo", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.NMTRevisionNo.ToString()));
                    llParams.Add(new ParameterData("NWLForward", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NWLForward.ToString()));
                    llParams.Add(new ParameterData("NWLICMPSupport", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NWLICMPSupport.ToString()));
                    llParams.Add(new ParameterData("NWLIPSupport", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.NWLIPSupport.ToString()));
                    llParams.Add(new ParameterData("PDOGranularity", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.PDOGranularity.ToString()));
                    llParams.Add(new ParameterData("PDOMaxDescrMem", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.PDOMaxDescrMem.ToString()));
                    llParams.Add(new ParameterData("PDORPDOChannelObjects", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.PDORPDOChannelObjects.ToString()));
                    llParams.Add(new ParameterData("PDORPDOChannels", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.PDORPDOChannels.ToString()));
                    llParams.Add(new ParameterData("PDORPDOCycleDataLim", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.PDORPDOCycleDataLim.ToString()));
                    llParams.Add(new ParameterData("PDORPDOOverallObjects", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.PDORPDOOverallObjects.ToString()));
                    llParams.Add(new ParameterData("PDOSelfReceipt", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.PDOSelfReceipt.ToString()));
                    llParams.Add(new ParameterData("PDOTPDOChannelObjects", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.PDOTPDOChannelObjects.ToString()));
                    llParams.Add(new ParameterData("PDOTPDOCycleDataLim", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.PDOTPDOCycleDataLim.ToString()));
                    llParams.Add(new ParameterData("PDOTPDOOverallObjects", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.PDOTPDOOverallObjects.ToString()));
                    llParams.Add(new ParameterData("PHYExtEPLPorts", ConstantsTypesSection.BasetypeValue_BYTE, generalFeatures.PHYExtEPLPorts.ToString()));
                    llParams.Add(new ParameterData("PHYHubDelay", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.PHYHubDelay.ToString()));
                    llParams.Add(new ParameterData("PHYHubIntegrated", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.PHYHubIntegrated.ToString()));
                    llParams.Add(new ParameterData("PHYHubJitter", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.PHYHubJitter.ToString()));
                    llParams.Add(new ParameterData("RT1RT1SecuritySupport", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.RT1RT1SecuritySupport.ToString()));
                    llParams.Add(new ParameterData("RT1RT1Support", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.RT1RT1Support.ToString()));
                    llParams.Add(new ParameterData("RT2RT2Support", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.RT2RT2Support.ToString()));
                    llParams.Add(new ParameterData("SDOClient", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOClient.ToString()));
                    llParams.Add(new ParameterData("SDOCmdFileRead", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdFileRead.ToString()));
                    llParams.Add(new ParameterData("SDOCmdFileWrite", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdFileWrite.ToString()));
                    llParams.Add(new ParameterData("SDOCmdLinkName", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdLinkName.ToString()));
                    llParams.Add(new ParameterData("SDOCmdReadAllByIndex", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdReadAllByIndex.ToString()));
                    llParams.Add(new ParameterData("SDOCmdReadByName", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdReadByName.ToString()));
                    llParams.Add(new ParameterData("SDOCmdWriteAllByIndex", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdWriteAllByIndex.ToString()));
                    llParams.Add(new ParameterData("SDOCmdWriteByName", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdWriteByName.ToString()));
                    llParams.Add(new ParameterData("SDOCmdWriteMultParam", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdWriteMultParam.ToString()));
                    llParams.Add(new ParameterData("SDOMaxConnections", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.SDOMaxConnections.ToString()));
                    llParams.Add(new ParameterData("SDOMaxParallelConnections", ConstantsTypesSection.BasetypeValue_UINT, generalFeatures.SDOMaxParallelConnections.ToString()));
                    llParams.Add(new ParameterData("SDOSeqLayerTxHistorySize", ConstantsTypesSection.BasetypeValue_USINT, generalFeatures.SDOSeqLayerTxHistorySize.ToString()));
                    llParams.Add(new ParameterData("SDOServer", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOServer.ToString()));
                    llParams.Add(new ParameterData("SDOCmdReadMultParam", ConstantsTypesSection.BasetypeValue_BOOL, generalFeatures.SDOCmdReadMultParam.ToString()));
                }
            }

            return llParams;
        }
        /// <summary>
        /// Get the DataType Value for the given DataType Name.
        /// </summary>
        /// <param name="dataType">The OBDAT DataType Name</param>
        /// <returns>The appropriate SDO DataType Value</returns>
        internal override string GetDataTypeValue(byte[] dataType)
        {
            // The communication body's items are searched in order, and the first data type entry
            // that matches wins.
            foreach (object obj in ((ProfileBody_CommunicationNetwork_Powerlink_Modular_Head)_profileCommunication.ProfileBody).Items)
            {
                // The item is matched by its type, and its DataTypeList is then read through the
                // modular head application layers type.
                if (typeof(t_ApplicationLayers).IsAssignableFrom(obj.GetType()))
                {
                    foreach (t_DataTypes dataTypeItem in (obj as t_ApplicationLayers_Modular_Head).DataTypeList)
                    {
                        // Only the first two bytes are compared, so both arrays need at least two
                        // bytes, and any further bytes do not affect the match.
                        if (dataTypeItem.dataType[0] == dataType[0] && dataTypeItem.dataType[1] == dataType[1])
                        {
                            // The result is the name of the matching entry's element, in its enum
                            // string form.
                            return dataTypeItem.ItemElementName.ToString();
                        }
                    }
                }
            }

            // An empty string means no data type entry matched the given bytes.
            return string.Empty;
        }

        #endregion
        #region Private methods
		/// <summary>
		/// Adds the parent connectors
		/// </summary>
		/// <param name="builder">The DevDesc builder</param>
		/// <param name="device">The DevDesc device</param>
		/// <returns></returns>
		private IBuilderConnector2[] AddParentConnectors(IBuilder6 builder, IBuilderDevice2 device)
		{
			// Both arguments are checked up front because each interface iteration uses them to
			// create adapters, connectors and string references.
			if (builder == null)
				throw new ArgumentNullException("builder == null");

			if (device == null)
				throw new ArgumentNullException("device == null");

			// The first connector gets this module ID and the next IDs count up from it. Connector
			// IDs count up separately from 1.
			int baseIdDecimal = 55557; //0xD905
			int connBaseID = 1;
			LList<IBuilderConnector2> connectorList = new LList<IBuilderConnector2>();
			// One parent connector is built for each interface in the module management list, in
			// list order.
			foreach(t_interfaceListInterface interface_ in DeviceManagerModularHead.moduleManagement.interfaceList)
			{
				//Create VarAdapter
				IBuilderVarAdapter dcVarAdapter = device.CreateVarAdapter();
				// The connector name is the interface prefix constant, a dot and the interface
				// type text.
				string dCConnectorName = ConstantsConnectorSection.PREFIX_INTERFACE + "." + interface_.type;
				//Create Connector with its VarAdapter
				IBuilderConnector2 dcConnector = device.AddConnector2(baseIdDecimal, dCConnectorName, dcVarAdapter);
				dcConnector.SetConnectorId(connBaseID);
				dcConnector.SetExplicit(false);
				// Marked as a parent, not explicit, so modules attach under the head through this
				// connector.
				dcConnector.SetConnectorRole(ConnectorRole.Parent);
				// The interface name is a string reference built from the interface type text, the
				// same text used in the connector name above.
				IBuilderStringRef interfaceName = builder.AddStringRef(null, interface_.type, interface_.type);
				dcConnector.SetInterfaceName(interfaceName);

				//Create Parameter Nodes
				ParameterManager paramManager = new ParameterManager(this, builder, device);
				paramManager.CreateHeadParentProfileParameters(interface_, dcConnector);
				connectorList.Add(dcConnector);
				// Both counters advance together, so each interface keeps a distinct pair of
				// module and connector IDs.
				connBaseID++;
				baseIdDecimal++;
		}
			// The connectors are returned in the same order as the interface list.
			return connectorList.ToArray();
		}
        #endregion
        #endregion methods
    }
    #region Helper Classes

    /// <summary>
    /// Helper object to store the paramters data with Name, Type and Value
    /// </summary>
    internal class ParameterData
    {
        /// <summary>
        /// The three fields are set only in the constructor and exposed through read-only
        /// properties, so a ParameterData does not change once built.
        /// </summary>
        private string _paramName;
        private string _paramType;
        /// <summary>
        /// Holds the text default value, such as the ToString result of a feature field in the
        /// feature queries.
        /// </summary>
        private string _defaultValue;

        /// <summary>
        /// Parameter name, for example a feature name such as DLLFeatureCN from the feature
        /// queries.
        /// </summary>
        public string ParamName
        {
            get
            {
                return _paramName;
            }
        }

        /// <summary>
        /// Type text, taken from a ConstantsTypesSection base type constant in the feature queries.
        /// </summary>
        public string ParamType
        {
            get
            {
                return _paramType;
            }
        }

        /// <summary>
        /// Default value as text, with no conversion to the parameter's type.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }

        /// <summary>
        /// Constructor for ParameterData with 3 parameters
        /// </summary>
        /// <param name="paramName">Parameter Name</param>
        /// <param name="paramType">Type of the SDO parameter</param>
        /// <param name="defaultValue">Value of the SDO paramter</param>
        internal ParameterData(string paramName, string paramType, string defaultValue)
        {
            // The values are stored exactly as passed, with no null or format checks.
            _paramName = paramName;
            _paramType = paramType;
            _defaultValue = defaultValue;
        }
    }

    #endregion
}
