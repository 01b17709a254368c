/*
 * Turns a parsed POWERLINK device description, an ISO 15745 profile container read from an XDD or
 * XDC file, into a CODESYS device description through the device-description builder. The
 * constructor picks the device profile and the communication-network profile out of the container.
 * The identity properties read the device profile, while the feature lists, object-dictionary
 * filters and data-type lookups read the communication profile's items. CreateDevdesc runs
 * generation in a fixed order: device info, shared types, connector, node id and service
 * parameters, object-dictionary sections, application-process parameters through ParameterManager,
 * then process-data mapping parameters. Object indexes arrive as byte arrays and are turned into
 * hex text and back into numbers to build parameter ids. Many members are virtual, so a derived
 * wrapper can supply other profiles or answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelnoRio.Powerlink.OpenConfigurator;
using System.Text.RegularExpressions;
using System.Globalization;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using Powerlink_MainImport;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Utilities;
using __CODESYS_DeviceEditor.DeviceEditor;
using _3S.CoDeSys.DeviceObject.ObjectPropertyWindow;
using _3S.CoDeSys.Controls;
using __CODESYS_ObjectManager.ObjectManager;
using _3S.CoDeSys.Core.Precompile;
using System.Diagnostics;
using MelnoRio.Powerlink.Properties;



namespace MelnoRio.Powerlink.OpenConfigurator
{
    ///<summary>
    ///Wraps the generated Xml data 
    ///</summary>
    class ISO15745ProfileContainerWrapper
    {
        
        #region Fields
        /// <summary>
        /// The container passed to the constructor; GetDeviceProfile and GetCommunicationProfile
        /// search its profile list, and it stays null when the parameterless constructor is used.
        /// </summary>
        protected ISO15745ProfileContainer _container;

        ///<summary>
        ///In Powerlink (provided by platform). Only in this Profile the 
        /// networkic specific information can be read.
        ///</summary>
        protected ISO15745Profile _profileDevice;

        ///<summary>
        ///In Powerlink (provided by platform). Only in this Profile the 
        /// fields GeneralFeatures, CN/MerkmaleMN, SDO Merkmale and OD are.
        ///</summary>
        protected ISO15745Profile _profileCommunication;
        #endregion

        #region Properties

        /// <summary>
        /// Set once by the constructor; ProfileBodyDevice, and through it every identity property,
        /// reads the profile stored here.
        /// </summary>
        protected ISO15745Profile ProfileDevice
        {
            get { return _profileDevice; }
            set { _profileDevice = value; }
        }

        /// <summary>
        /// Holds the communication-network profile whose body every feature, dynamic-channel,
        /// object-dictionary and data-type scan casts to
        /// ProfileBody_CommunicationNetwork_Powerlink.
        /// </summary>
        internal ISO15745Profile ProfileCommunication
        {
            get { return _profileCommunication; }
            set { _profileCommunication = value; }
        }

        /// <summary>
        /// Used both as the device type of the identification in AddDeviceInfo and as the connector
        /// type in AddConnector; the property is virtual so a derived wrapper can return another
        /// value.
        /// </summary>
        public virtual int Type
        {
            get { return ConstantsPLCommon.PL_TYPE; }
        }


        /// <summary>
        /// Returns an empty string instead of null when the identity has no product name, so
        /// AddDeviceInfo can test it with string.IsNullOrEmpty and CreateDevdesc always hands back
        /// a non-null description name. GetDeviceProfile only selects profiles whose body is
        /// ProfileBody_Device_Powerlink or a subtype, so the cast holds for wrappers built from a
        /// container.
        /// </summary>
        internal virtual string ProductName
        {
            get
            {
                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.productName == null)
                    return string.Empty;

                return ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.productName.Value;
            }
        }

        /// <summary>
        /// generate ISO15745 Description
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="productText"></param>
        internal IBuilderStringRef GenerateDescription(IBuilder builder, t_DeviceIdentityProductText productText)
        {
            // A null productText is rejected at once; AddDeviceInfo checks ProductText for null
            // before calling, so this only fires for other callers.
            if (productText == null)
                throw new ArgumentNullException("productText == null");

            // Stays null when Items holds no vendor text label, and that null is what the method
            // then returns.
            IBuilderStringRef stringRef = null;
            string stringRefName = string.Empty;
            foreach (var item in productText.Items)
            {
                // Items can hold other element types; only vendor text labels carry a language and
                // a text, so anything else is skipped.
                if (typeof(t_DeviceIdentityVendorTextLabel).IsAssignableFrom(item.GetType()))
                {
                    string lang = ((t_DeviceIdentityVendorTextLabel)item).lang;
                    string text = ((t_DeviceIdentityVendorTextLabel)item).Value;

                    // The ref name is taken from the first label only, so every language shares
                    // one name; labels 'IO Module' and 'IO Modul' are both registered as
                    // IOModuleDesc. A first label whose text cleans to nothing gives just 'Desc'.
                    if (stringRefName == string.Empty)
                    {
                        stringRefName = createIECcompatibleIdentifierName(text) + "Desc";
                    }

                    // Each label registers the same name under its own language; stringRef ends up
                    // as the last label's entry, which the caller passes on as the device
                    // description.
                    stringRef = builder.AddStringRef(lang, stringRefName, text);
                }
            }
            return stringRef;
        }

        /// <summary>
        /// Returns the raw product-text element, which may be null; AddDeviceInfo checks for null
        /// before GenerateDescription, because that method throws on null.
        /// </summary>
        internal virtual t_DeviceIdentityProductText ProductText
        {
            get
            {
                return ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.productText;
            }
        }  

        /// <summary>
        /// An empty string is returned for a missing vendor name so that AddDeviceInfo can leave
        /// the vendor string ref null.
        /// </summary>
        internal virtual string VendorName
        {
            get
            {
                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorName == null)
                    return string.Empty;

                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorName == null)
                    return string.Empty;

                return ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorName.Value;
            }
        }

        /// <summary>
        /// The vendor id is read as text; AddDeviceInfo joins it with ProductName by an underscore
        /// to form the device id, so a missing id gives an empty string and the id then starts with
        /// the underscore.
        /// </summary>
        internal virtual string VendorId
        {
            get
            {
                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorID == null)
                    return string.Empty;

                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorID == null)
                    return string.Empty;

                return ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.vendorID.Value;
            }
        }

        /// <summary>
        /// Only the first order number counts; null, not an empty string, is returned when the
        /// array is null or has no entries, and CreateDeviceInfo receives that null unchanged.
        /// </summary>
        internal virtual string OrderNumber
        {
            get
            {
                if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.orderNumber == null ||
                    ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.orderNumber.Length == 0)
                {
                    return null;
                }

                return ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.orderNumber[0].Value;
            }
        }


        /// <summary>
        /// File name recorded inside the device profile body, which need not equal the file name
        /// CreateDevdesc receives for the file reference.
        /// </summary>
        internal string FileName
        {
            get
            {
                return ProfileBodyDevice.fileName;
            }
        }


        /// <summary>
        /// Body of the selected device profile; POWERLINK-specific members are reached by casting
        /// it to ProfileBody_Device_Powerlink, and reading it throws NullReferenceException while
        /// _profileDevice is null.
        /// </summary>
        protected ProfileBody_DataType ProfileBodyDevice
        {
            get { return _profileDevice.ProfileBody; }
        }


        #endregion



        /// <summary>
        /// Leaves every field null, so in this class any member that reads ProfileBodyDevice or the
        /// communication profile throws until a derived class sets the profiles or overrides those
        /// members.
        /// </summary>
        internal ISO15745ProfileContainerWrapper()
        {
        }

        #region Constructor

        internal ISO15745ProfileContainerWrapper(ISO15745ProfileContainer container)
        {
            // The container must be non-null because both profile lookups iterate its profile
            // list.
            if (container == null)
                throw new ArgumentNullException("container");

            // The container has to be stored before the lookups, since both read _container.
            // GetDeviceProfile and GetCommunicationProfile are virtual, so a derived override
            // already runs here, before the derived constructor body.
            _container = container;
            // Either lookup throws when its profile body type is missing, so a wrapper built by
            // this constructor in this class holds both profiles.
            ProfileDevice = GetDeviceProfile();
            ProfileCommunication = GetCommunicationProfile();
        }


        #endregion



        #region Methods

        //Find first Profile with Device and .....
        protected virtual ISO15745Profile GetDeviceProfile()
        {
            // Returns the first profile in container order whose body is
            // ProfileBody_Device_Powerlink or a subtype; any later matching profile is ignored.
            foreach (ISO15745Profile tISO15745Profile in _container.ISO15745Profile)
                if (typeof(ProfileBody_Device_Powerlink).IsAssignableFrom(tISO15745Profile.ProfileBody.GetType()))
                    return tISO15745Profile;

            // Reaching this line means no profile matched, and construction fails with the
            // resource message.
            throw new Exception(Resources.DeviceProfileNotFound);
        }

        protected virtual ISO15745Profile GetCommunicationProfile()
        {
            // Same first-match search as GetDeviceProfile, but for bodies of type
            // ProfileBody_CommunicationNetwork_Powerlink.
            foreach (ISO15745Profile tISO15745Profile in _container.ISO15745Profile)
                if (typeof(ProfileBody_CommunicationNetwork_Powerlink).IsAssignableFrom(tISO15745Profile.ProfileBody.GetType()))
                    return tISO15745Profile;

            throw new Exception(Resources.CommunicationProfileNotFound);
        }

        /// <summary>
        /// Builds the version text of the device identification from the identity's version
        /// entries, the profile's file version and, for XDC files, a fixed suffix.
        /// </summary>
        internal virtual string GetVersionString(bool isXdcFile)
        {
            var aMergedVersionInfo = string.Empty;

            // With no version array the fixed placeholder is returned at once, so neither the file
            // version nor the XDC suffix is added, whatever isXdcFile says.
            if (((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.version == null)
            {
                aMergedVersionInfo = "HW = X.X FW = X.X SW = X.X FILE = X.X";
                return aMergedVersionInfo;
            }

            foreach (var item in ((ProfileBody_Device_Powerlink)ProfileBodyDevice).DeviceIdentity.version)
            {
                // Each entry adds its type's string form, '=', its value and a space, so entries
                // T1 with 1 and T2 with 2 and file version 3 give 'T1=1 T2=2 FILE=3', and '
                // XDC=01' follows for XDC files. An empty version array gives just 'FILE=3'.
                aMergedVersionInfo += item.versionType + "=" + item.Value + " ";
            }

            aMergedVersionInfo += "FILE=" + ProfileBodyDevice.fileVersion;

            if (isXdcFile)
            {
                aMergedVersionInfo += " XDC=01";
            }

            return aMergedVersionInfo;
        }

        /// <summary>
        /// Collects the CN feature values as name, IEC base type and value text; the text is each
        /// field's ToString, so booleans come out as True or False. One group of three entries is
        /// added per network-management item, so several such items repeat the names, and with none
        /// the list is empty.
        /// </summary>
        internal virtual LList<ParameterData> GetCNFeaturesParamData()
        {
            LList<ParameterData> paramData = new LList<ParameterData>();
            
            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_NetworkManagement).IsAssignableFrom(item.GetType()))
                {
                    t_CNFeatures features = ((Powerlink_MainImport.t_NetworkManagement)item).CNFeatures;


                    // Entries are added in a fixed order; AddCNFeatures numbers parameters by list
                    // position, so reordering these lines changes which id each feature gets.
                    paramData.Add(new ParameterData("DLLCNFeatureMultiplex", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLCNFeatureMultiplex.ToString()));
                    paramData.Add(new ParameterData("DLLCNPResChaining", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLCNPResChaining.ToString()));
                    paramData.Add(new ParameterData("NMTCNSoC2PReq", ConstantsTypesSection.BasetypeValue_UINT, features.NMTCNSoC2PReq.ToString()));
                    
                }
            }

            return paramData;
        }

        internal LList<ParameterData> GetMNFeaturesParamData()
        {
           // Same scheme as GetCNFeaturesParamData: eighteen name, type and value-text entries per
           // network-management item, and an empty list when the communication profile has none.
           LList<ParameterData> paramData = new LList<ParameterData>();

            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)ProfileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_NetworkManagement).IsAssignableFrom(item.GetType()))
                {
                    t_MNFeatures features = ((Powerlink_MainImport.t_NetworkManagement)item).MNFeatures;


                    paramData.Add(new ParameterData("DLLErrMNMultipleMN", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLErrMNMultipleMN.ToString()));
                    paramData.Add(new ParameterData("DLLMNFeatureMultiplex", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLMNFeatureMultiplex.ToString()));
                    paramData.Add(new ParameterData("DLLMNPResChaining", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLMNPResChaining.ToString()));
                    paramData.Add(new ParameterData("DLLMNFeaturePResTx", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLMNFeaturePResTx.ToString()));
                    paramData.Add(new ParameterData("NMTMNASnd2SoC", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNASnd2SoC.ToString()));
                    paramData.Add(new ParameterData("NMTMNBasicEthernet", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTMNBasicEthernet.ToString()));
                    paramData.Add(new ParameterData("NMTMNMultiplCycMax", ConstantsTypesSection.BasetypeValue_BYTE, features.NMTMNMultiplCycMax.ToString()));
                    paramData.Add(new ParameterData("NMTMNPRes2PReq", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNPRes2PReq.ToString()));
                    paramData.Add(new ParameterData("NMTMNPRes2PRes", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNPRes2PRes.ToString()));
                    paramData.Add(new ParameterData("NMTMNPResRx2SoA", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNPResRx2SoA.ToString()));
                    paramData.Add(new ParameterData("NMTMNPResTx2SoA", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNPResTx2SoA.ToString()));
                    paramData.Add(new ParameterData("NMTMNSoA2ASndTx", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNSoA2ASndTx.ToString()));
                    paramData.Add(new ParameterData("NMTMNSoC2PReq", ConstantsTypesSection.BasetypeValue_UINT, features.NMTMNSoC2PReq.ToString()));
                    paramData.Add(new ParameterData("NMTNetTime", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTNetTime.ToString()));
                    paramData.Add(new ParameterData("NMTNetTimeIsRealTime", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTNetTimeIsRealTime.ToString()));
                    paramData.Add(new ParameterData("NMTRelativeTime", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTRelativeTime.ToString()));
                    paramData.Add(new ParameterData("NMTSimpleBoot", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTSimpleBoot.ToString()));
                    paramData.Add(new ParameterData("PDOTPDOChannels", ConstantsTypesSection.BasetypeValue_USINT, features.PDOTPDOChannels.ToString()));

                }
            }

            return paramData;
        }

        /// <summary>
        /// Read Dynamic Channel Information from PL Profil
        /// </summary>
        /// <returns></returns>
        internal LList<t_dynamicChannel> GetDynamicChannelList()
        {
            // Starts empty so a profile without an application-layers item yields an empty list;
            // when several items match, the list taken from the last one replaces the earlier
            // ones.
            LList<t_dynamicChannel> dynamicChannels = new LList<t_dynamicChannel>();

            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)ProfileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_ApplicationLayers).IsAssignableFrom(item.GetType()))
                {
                    var applicationLayerItem = item as Powerlink_MainImport.t_ApplicationLayers;

                    if (applicationLayerItem != null)
                    {
                        dynamicChannels = applicationLayerItem.dynamicChannels.ToLList();
                    }
                }
            }

            return dynamicChannels;
        }

        /// <summary>
        /// Filters the object dictionary by the first byte of each object's index, the high byte in
        /// the order ConvertHexValueToString prints it: below 0x20 communication, 0x20 to 0x5F
        /// manufacturer-specific, 0x60 to 0x9F standardised device, 0xA0 to 0xBF standardised
        /// interface. Objects at 0xC0 and above fall in no area but appear under All.
        /// </summary>
        internal virtual LList<t_Object> GetOdListParamData(ODSection odSection)
        {
            LList<t_Object> odList = new LList<t_Object>();
            // Every switch case returns, so only the first application-layers item is ever
            // examined; with no such item, or an unlisted section value, the result is an empty
            // list.
            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_ApplicationLayers).IsAssignableFrom(item.GetType()))
                {
                    var applicationLayerItem = item as Powerlink_MainImport.t_ApplicationLayers;
                    var objects = applicationLayerItem.ObjectList;

                    switch (odSection)
                    {
                        case ODSection.CommunicationPA:
                            // An object whose index bytes are 16 00, printed as 1600, has first
                            // byte 0x16 and lands here, while 20 00 goes to the
                            // manufacturer-specific area.
                            odList = objects.Object.Where(x => x.index[0] < 0x20).ToLList();
                            return odList;

                        case ODSection.ManufacturerSpecificPA:
                            odList = objects.Object.Where(x => (x.index[0] >= 0x20) && (x.index[0] < 0x60)).ToLList();
                            return odList;

                        case ODSection.StandardisedDevicePA:
                            odList = objects.Object.Where(x => (x.index[0] >= 0x60) && (x.index[0] < 0xA0)).ToLList();
                            return odList;

                        case ODSection.StandardisedInterfacePA:
                            odList = objects.Object.Where(x => (x.index[0] >= 0xA0) && (x.index[0] < 0xC0)).ToLList();
                            return odList;

                        case ODSection.All:
                            // All returns the whole object list unfiltered; AddMappingParameters
                            // uses it to resolve mapped indexes in any area.
                            odList = applicationLayerItem.ObjectList.Object.ToLList();
                            return odList;

                        default:
                            return odList;
                    }
                }
            }

            return odList;
        }

        /// <summary>
        /// Looks a two-byte data-type code up in the data-type lists of the application-layers
        /// items and returns the matching entry's element name; CreateParamForOdSection upper-cases
        /// it and AddMappingParameters turns it into an IEC type.
        /// </summary>
        internal virtual string GetDataTypeValue(byte[] dataType)
        {
            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_ApplicationLayers).IsAssignableFrom(item.GetType()))
                {
                    var dataTypeList = (item as Powerlink_MainImport.t_ApplicationLayers).DataTypeList;

                    foreach (var typeItem in dataTypeList)
                    {
                        // Only the first two bytes are compared, so both arrays need at least two
                        // bytes, and a longer code matches on that prefix; the first matching
                        // entry wins.
                        if (typeItem.dataType[0] == dataType[0] && typeItem.dataType[1] == dataType[1])
                        {
                            return typeItem.ItemElementName.ToString();
                        }
                    }
                }
            }

            // No match gives an empty string, which then becomes an empty DataType element or an
            // empty data-type text for the IEC type lookup.
            return string.Empty;
        }

        /// <summary>
        /// Only the modular child's extension objects map parameter groups.
        /// </summary>
        internal virtual bool IsReferencingGroupMappable(string stUniqueId)
        {
            // Returns false for every id in this class; being virtual, it lets a derived wrapper
            // give its own answer.
            return false;
        }

        /// <summary>
        /// Returns null for every id in this class, so callers get no sub-object unless a derived
        /// wrapper overrides this.
        /// </summary>
        internal virtual t_Object_ExtensionSubObject GetSubObject(string stUniqueId)
        {
            return null;
        }

        /// <summary>
        /// Collects the 63 general-feature values per network-management item, each as name, IEC
        /// base type and ToString text; the list is empty when the communication profile has no
        /// such item.
        /// </summary>
        internal virtual LList<ParameterData> GetGeneralFeaturesParamData()
        {
            LList<ParameterData> paramData = new LList<ParameterData>();

            foreach (var item in ((ProfileBody_CommunicationNetwork_Powerlink)_profileCommunication.ProfileBody).Items)
            {
                if (typeof(Powerlink_MainImport.t_NetworkManagement).IsAssignableFrom(item.GetType()))
                {
                    t_GeneralFeatures features = ((Powerlink_MainImport.t_NetworkManagement)item).GeneralFeatures;

                    // The order of these entries fixes the ids AddGeneralFeatures assigns, since
                    // it numbers upward from 0x05000001 by list position.
                    paramData.Add(new ParameterData("CFMConfigManager", ConstantsTypesSection.BasetypeValue_BOOL, features.CFMConfigManager.ToString()));
                    paramData.Add(new ParameterData("DLLErrBadPhysMode", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLErrBadPhysMode.ToString()));
                    paramData.Add(new ParameterData("DLLErrMacBuffer", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLErrMacBuffer.ToString()));
                    paramData.Add(new ParameterData("DLLFeatureCN", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLFeatureCN.ToString()));
                    paramData.Add(new ParameterData("DLLFeatureMN", ConstantsTypesSection.BasetypeValue_BOOL, features.DLLFeatureMN.ToString()));
                    paramData.Add(new ParameterData("NMTBootTimeNotActive", ConstantsTypesSection.BasetypeValue_USINT, features.NMTBootTimeNotActive.ToString()));
                    paramData.Add(new ParameterData("NMTCycleTimeGranularity", ConstantsTypesSection.BasetypeValue_USINT, features.NMTCycleTimeGranularity.ToString()));
                    paramData.Add(new ParameterData("NMTCycleTimeMax", ConstantsTypesSection.BasetypeValue_USINT, features.NMTCycleTimeMax.ToString()));
                    paramData.Add(new ParameterData("NMTCycleTimeMin", ConstantsTypesSection.BasetypeValue_USINT, features.NMTCycleTimeMin.ToString()));
                    paramData.Add(new ParameterData("NMTEmergencyQueueSize", ConstantsTypesSection.BasetypeValue_USINT, features.NMTEmergencyQueueSize.ToString()));
                    paramData.Add(new ParameterData("NMTErrorEntries", ConstantsTypesSection.BasetypeValue_USINT, features.NMTErrorEntries.ToString()));
                    paramData.Add(new ParameterData("NMTFlushArpEntry", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTFlushArpEntry.ToString()));
                    paramData.Add(new ParameterData("NMTNetHostNameSet", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTNetHostNameSet.ToString()));
                    paramData.Add(new ParameterData("NMTMaxCNNodeID", ConstantsTypesSection.BasetypeValue_BYTE, features.NMTMaxCNNodeID.ToString()));
                    paramData.Add(new ParameterData("NMTMaxCNNumber", ConstantsTypesSection.BasetypeValue_BYTE, features.NMTMaxCNNumber.ToString()));
                    paramData.Add(new ParameterData("NMTMaxHeartbeats", ConstantsTypesSection.BasetypeValue_BYTE, features.NMTMaxHeartbeats.ToString()));
                    paramData.Add(new ParameterData("NMTNodeIDByHW", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTNodeIDByHW.ToString()));
                    paramData.Add(new ParameterData("NMTProductCode", ConstantsTypesSection.BasetypeValue_USINT, features.NMTProductCode.ToString()));
                    paramData.Add(new ParameterData("NMTPublishActiveNodes", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishActiveNodes.ToString()));
                    paramData.Add(new ParameterData("NMTPublishConfigNodes", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishConfigNodes.ToString()));
                    paramData.Add(new ParameterData("NMTPublishEmergencyNew", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishEmergencyNew.ToString()));
                    paramData.Add(new ParameterData("NMTPublishNodeState", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishNodeState.ToString()));
                    paramData.Add(new ParameterData("NMTPublishOperational", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishOperational.ToString()));
                    paramData.Add(new ParameterData("NMTPublishPreOp1", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishPreOp1.ToString()));
                    paramData.Add(new ParameterData("NMTPublishPreOp2", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishPreOp2.ToString()));
                    paramData.Add(new ParameterData("NMTPublishReadyToOp", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishReadyToOp.ToString()));
                    paramData.Add(new ParameterData("NMTPublishStopped", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishStopped.ToString()));
                    paramData.Add(new ParameterData("NMTPublishTime", ConstantsTypesSection.BasetypeValue_BOOL, features.NMTPublishTime.ToString()));
                    paramData.Add(new ParameterData("NMTRevisionNo", ConstantsTypesSection.BasetypeValue_USINT, features.NMTRevisionNo.ToString()));
                    paramData.Add(new ParameterData("NWLForward", ConstantsTypesSection.BasetypeValue_BOOL, features.NWLForward.ToString()));
                    paramData.Add(new ParameterData("NWLICMPSupport", ConstantsTypesSection.BasetypeValue_BOOL, features.NWLICMPSupport.ToString()));
                    paramData.Add(new ParameterData("NWLIPSupport", ConstantsTypesSection.BasetypeValue_BOOL, features.NWLIPSupport.ToString()));
                    paramData.Add(new ParameterData("PDOGranularity", ConstantsTypesSection.BasetypeValue_BYTE, features.PDOGranularity.ToString()));
                    paramData.Add(new ParameterData("PDOMaxDescrMem", ConstantsTypesSection.BasetypeValue_UINT, features.PDOMaxDescrMem.ToString()));
                    paramData.Add(new ParameterData("PDORPDOChannelObjects", ConstantsTypesSection.BasetypeValue_BYTE, features.PDORPDOChannelObjects.ToString()));
                    paramData.Add(new ParameterData("PDORPDOChannels", ConstantsTypesSection.BasetypeValue_USINT, features.PDORPDOChannels.ToString()));
                    paramData.Add(new ParameterData("PDORPDOCycleDataLim", ConstantsTypesSection.BasetypeValue_UINT, features.PDORPDOCycleDataLim.ToString()));
                    paramData.Add(new ParameterData("PDORPDOOverallObjects", ConstantsTypesSection.BasetypeValue_USINT, features.PDORPDOOverallObjects.ToString()));
                    paramData.Add(new ParameterData("PDOSelfReceipt", ConstantsTypesSection.BasetypeValue_BOOL, features.PDOSelfReceipt.ToString()));
                    paramData.Add(new ParameterData("PDOTPDOChannelObjects", ConstantsTypesSection.BasetypeValue_BYTE, features.PDOTPDOChannelObjects.ToString()));
                    paramData.Add(new ParameterData("PDOTPDOCycleDataLim", ConstantsTypesSection.BasetypeValue_UINT, features.PDOTPDOCycleDataLim.ToString()));
                    paramData.Add(new ParameterData("PDOTPDOOverallObjects", ConstantsTypesSection.BasetypeValue_USINT, features.PDOTPDOOverallObjects.ToString()));
                    paramData.Add(new ParameterData("PHYExtEPLPorts", ConstantsTypesSection.BasetypeValue_BYTE, features.PHYExtEPLPorts.ToString()));
                    paramData.Add(new ParameterData("PHYHubDelay", ConstantsTypesSection.BasetypeValue_UINT, features.PHYHubDelay.ToString()));
                    paramData.Add(new ParameterData("PHYHubIntegrated", ConstantsTypesSection.BasetypeValue_BOOL, features.PHYHubIntegrated.ToString()));
                    paramData.Add(new ParameterData("PHYHubJitter", ConstantsTypesSection.BasetypeValue_UINT, features.PHYHubJitter.ToString()));
                    paramData.Add(new ParameterData("RT1RT1SecuritySupport", ConstantsTypesSection.BasetypeValue_BOOL, features.RT1RT1SecuritySupport.ToString()));
                    paramData.Add(new ParameterData("RT1RT1Support", ConstantsTypesSection.BasetypeValue_BOOL, features.RT1RT1Support.ToString()));
                    paramData.Add(new ParameterData("RT2RT2Support", ConstantsTypesSection.BasetypeValue_BOOL, features.RT2RT2Support.ToString()));
                    paramData.Add(new ParameterData("SDOClient", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOClient.ToString()));
                    paramData.Add(new ParameterData("SDOCmdFileRead", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdFileRead.ToString()));
                    paramData.Add(new ParameterData("SDOCmdFileWrite", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdFileWrite.ToString()));
                    paramData.Add(new ParameterData("SDOCmdLinkName", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdLinkName.ToString()));
                    paramData.Add(new ParameterData("SDOCmdReadAllByIndex", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdReadAllByIndex.ToString()));
                    paramData.Add(new ParameterData("SDOCmdReadByName", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdReadByName.ToString()));
                    paramData.Add(new ParameterData("SDOCmdWriteAllByIndex", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdWriteAllByIndex.ToString()));
                    paramData.Add(new ParameterData("SDOCmdWriteByName", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdWriteByName.ToString()));
                    paramData.Add(new ParameterData("SDOCmdWriteMultParam", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdWriteMultParam.ToString()));
                    paramData.Add(new ParameterData("SDOMaxConnections", ConstantsTypesSection.BasetypeValue_UINT, features.SDOMaxConnections.ToString()));
                    paramData.Add(new ParameterData("SDOMaxParallelConnections", ConstantsTypesSection.BasetypeValue_UINT, features.SDOMaxParallelConnections.ToString()));
                    paramData.Add(new ParameterData("SDOSeqLayerTxHistorySize", ConstantsTypesSection.BasetypeValue_USINT, features.SDOSeqLayerTxHistorySize.ToString()));
                    paramData.Add(new ParameterData("SDOServer", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOServer.ToString()));
                    paramData.Add(new ParameterData("SDOCmdReadMultParam", ConstantsTypesSection.BasetypeValue_BOOL, features.SDOCmdReadMultParam.ToString()));

                }
            }

            return paramData;
        }

        /// <summary>
        /// Builds the complete device description for one file and returns the builder;
        /// fileExtension only decides the version text, and slaveDescriptionName receives
        /// ProductName.
        /// </summary>
        internal virtual IBuilder6 CreateDevdesc(string fileName, string fileExtension, out string slaveDescriptionName)
        {
            // The out value is assigned first, so it is set even when a later step throws.
            slaveDescriptionName = ProductName;
            var builder = APEEnvironment.CreateDeviceDescriptionBuilder();
            var device = AddDeviceInfo(builder, fileName, fileExtension);

            // Parameters must be shown in description order; a device that does not implement
            // IBuilderDevice3 makes the whole call throw, so the caller gets no builder at all.
            if (device is IBuilderDevice3)
            {
                ((IBuilderDevice3)device).SetShowParamsInDevDescOrder(true);
            }
            else
                throw new Exception(Resources.CODESYSVersionNotSupported);

            // Types are registered before any parameter, so the node-type, object and sub-object
            // type names used by later parameters already exist in the builder.
            AddTypes(builder);

            // Every later section and parameter is attached to this single connector.
            var connector = AddConnector(builder, device);

            //Service parameteres
            //Node
            AddParameterNodeId(builder, connector);

            //Object Dictionary
            AddObjectDictionary(builder, connector);

            // Application-process parameters are created only when the device profile has at least
            // one application process; one ParameterManager, holding this wrapper, the builder and
            // the device, handles all of them in array order.
            var appProcess = ((ProfileBody_Device_Powerlink)ProfileBodyDevice).ApplicationProcess;

            if (appProcess != null && appProcess.Length > 0)
            {
                var paramManager = new ParameterManager(this, builder, device);

                foreach (var item in appProcess)
                {
                    paramManager.CreateChildProfileParameters(item, connector);
                }
            }
            
            // Mapping parameters come last, after the object-dictionary sections, and are added
            // straight onto the connector rather than into a section.
            AddMappingParameters(builder, connector);
            return builder;
        }

        /// <summary>
        /// Adds the device identification and device info
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="filename"></param>
        /// <param name="fileExtension"></param>
        protected IBuilderDevice2 AddDeviceInfo(IBuilder6 builder, string filename, string fileExtension)
        {
            string versionString = string.Empty;

            // The test ignores case but expects the extension without a dot, so 'xdc' or 'XDC'
            // selects the XDC version text and anything else, including 'xdd' or '.xdc', does not.
            if (fileExtension.Equals("xdc", StringComparison.InvariantCultureIgnoreCase))
                versionString = GetVersionString(true);
            else
                versionString = GetVersionString(false);

            // The device id joins vendor id and product name by an underscore, so vendor id V1 and
            // product IOBox give 'V1_IOBox'; an empty part still leaves the underscore in place.
            string deviceId = VendorId + "_" + ProductName;
            int deviceType = Type;
            IBuilderDeviceIdentification identification = builder.CreateDeviceIdentification(deviceType, deviceId, versionString);

            IBuilderStringRef nameRef = null;
            IBuilderStringRef descriptionRef = null;
            IBuilderStringRef vendorRef = null;

            // Name, description and vendor refs stay null when their source value is missing, and
            // CreateDeviceInfo receives those nulls unchanged.
            if (!string.IsNullOrEmpty(ProductName))
                nameRef = builder.AddStringRef(null, "DeviceName", ProductName);

            if (ProductText != null)
                descriptionRef = GenerateDescription(builder, ProductText);

            if (!string.IsNullOrEmpty(VendorName))
                vendorRef = builder.AddStringRef(null, "DeviceVendor", VendorName);

            // Registers the given file under id xdc_xdd_file; the device info then attaches this
            // ref as its native dictionary description.
            IBuilderFileRef fileRef = builder.AddFileRef(null, "local", "xdc_xdd_file", filename);

            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(nameRef, descriptionRef, vendorRef, OrderNumber, null, null);
            // The device is categorised by the same POWERLINK type constant that Type returns for
            // this class.
            deviceInfo.AddCategory(ConstantsPLCommon.PL_TYPE);
            deviceInfo.AddFileRef("Common.File.XML.NativeDictDescription", fileRef);

            return builder.CreateDevice2(false, identification, deviceInfo);
        }

        /// <summary>
        /// Adds the connector of the device
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="device"></param>
        protected IBuilderConnector2 AddConnector(IBuilder6 builder, IBuilderDevice2 device)
        {
            // The slot adapter is created with 1 and false and handed to the connector, which
            // takes the device Type and the interface attribute.
            IBuilderSlotAdapter adapter = device.CreateSlotAdapter(1, false);
            IBuilderConnector2 connector = device.AddConnector2(Type, ConstantsConnectorSection.Attribute_INTERFACE, adapter);
            // Connector id 0, not explicit, child role and host path -1 are set before the
            // interface name; all later sections and parameters hang on this connector.
            connector.SetConnectorId(0);
            connector.SetExplicit(false);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetHostPath(-1);

            // The interface name ref uses POWERLINK as its id and the connector-section constant
            // as its text.
            IBuilderStringRef interfaceNameRef = builder.AddStringRef(null, "POWERLINK", ConstantsConnectorSection.Attribute_INTERFACENAME);
            connector.SetInterfaceName(interfaceNameRef);

            return connector;
        }

        /// <summary>
        /// Adds the node id and the service parameters
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        protected void AddParameterNodeId(IBuilder6 builder, IBuilderConnector2 connector)
        {
            // Adds the node id parameter and a Service_parameters section with fixed ids
            // 0x08000006 to 0x0800000A and 0x0800000E; most of these are editable offline, hidden
            // online and downloaded.
            int parameterId = ObjectDictionary.NodeIdParameter;

            IBuilderValueType nodeIdType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            // Node_ID defaults to 1; it is declared as USINT while its value type is built as
            // BYTE, as all value types here are, except the UDINT timeout.
            nodeIdType.SetDefaultValue("1");
            IBuilderStringRef nodeIdNameRef = builder.AddStringRef(null, "Node_ID", "Node_ID");
            IBuilderParameter nodeIdParam = connector.AddParameter(parameterId, ConstantsTypesSection.BasetypeValue_USINT, nodeIdNameRef, nodeIdType);
            nodeIdParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            nodeIdParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            nodeIdParam.SetAttributeDownload(true);

            IBuilderStringRef serviceSectionNameRef = builder.AddStringRef(null, "Service_parameters", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_SERVICE_PARAMETERS);
            IBuilderParameterSection serviceSection = connector.AddParameterSection(serviceSectionNameRef);

            IBuilderStringRef nmtStateNameRef = builder.AddStringRef(null, "NMT_State", "NMT_State");
            // NMT_State is the only service parameter that is read-write online too, and it gets
            // no value type, so no default is given.
            IBuilderParameter nmtStateParam = serviceSection.AddParameter(0x08000006, ConstantsTypesSection.BasetypeValue_STRING80, nmtStateNameRef, null);
            nmtStateParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            nmtStateParam.SetAttributeOnlineAccess(AccessRight.ReadWrite);
            nmtStateParam.SetAttributeDownload(true);

            IBuilderStringRef nodeTypeNameRef = builder.AddStringRef(null, "Node_Type", "Node_Type");
            IBuilderValueType nodeTypeType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            nodeTypeType.SetDefaultValue("Normal");
            // Node_Type uses the node-type enum registered in AddTypes, whose entries are Normal,
            // Chained and AsyncOnly; the default 'Normal' names the first of them.
            IBuilderParameter nodeTypeParam = serviceSection.AddParameter(0x08000007, ConstantsTypesSection.LocalTypeName_TNODETYPE, nodeTypeNameRef, nodeTypeType);
            nodeTypeParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            nodeTypeParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            nodeTypeParam.SetAttributeDownload(true);

            IBuilderStringRef optionalNameRef = builder.AddStringRef(null, "Optional", "Optional");
            IBuilderValueType optionalType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            // Optional and AutostartNode default to TRUE and Reset_In_Operational to FALSE, all
            // three as BOOL parameters.
            optionalType.SetDefaultValue("TRUE");
            IBuilderParameter optionalParam = serviceSection.AddParameter(0x08000008, ConstantsTypesSection.BasetypeValue_BOOL, optionalNameRef, optionalType);
            optionalParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            optionalParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            optionalParam.SetAttributeDownload(true);

            IBuilderStringRef resetNameRef = builder.AddStringRef(null, "Reset_In_Operational", "Reset_In_Operational");
            IBuilderValueType resetType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            resetType.SetDefaultValue("FALSE");
            IBuilderParameter resetParam = serviceSection.AddParameter(0x08000009, ConstantsTypesSection.BasetypeValue_BOOL, resetNameRef, resetType);
            resetParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            resetParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            resetParam.SetAttributeDownload(true);

            IBuilderStringRef autostartNameRef = builder.AddStringRef(null, "AutostartNode", "AutostartNode");
            IBuilderValueType autostartType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            autostartType.SetDefaultValue("TRUE");
            IBuilderParameter autostartParam = serviceSection.AddParameter(0x0800000A, ConstantsTypesSection.BasetypeValue_BOOL, autostartNameRef, autostartType);
            autostartParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            autostartParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            autostartParam.SetAttributeDownload(true);

            IBuilderStringRef pollResponseTimeoutNameRef = builder.AddStringRef(null, "PollResponseTimeout", "PollResponseTimeout");
            IBuilderValueType pollResponseTimeoutType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UDINT);

            // The poll-response timeout default comes from the communication-area object named
            // exactly NMT_CycleTiming_REC; with no such object, 25000 is used unchanged.
            var cycleTimingObject = GetOdListParamData(ODSection.CommunicationPA).Find(item => item.name == "NMT_CycleTiming_REC");

            if (cycleTimingObject != null)
            {
                // SubObject[3] is the fourth sub-object by array position, not by sub-index; an
                // object with fewer than four sub-objects throws IndexOutOfRangeException here.
                var timeoutSubObject = cycleTimingObject.SubObject[3];

                string timeoutValue;
                // A non-null actual value wins over the default even when it is an empty string,
                // which then fails to parse below.
                if (timeoutSubObject.actualValue != null)
                    timeoutValue = timeoutSubObject.actualValue;
                else
                    timeoutValue = timeoutSubObject.defaultValue;

                int timeout = 0;
                // A failed parse leaves timeout at 0, so the default becomes 25000.
                // NumberStyles.Any does not accept hex, so text such as 0x3E8 also ends at 25000,
                // while '1000' gives 26000.
                int.TryParse(timeoutValue, NumberStyles.Any, CultureInfo.InvariantCulture, out timeout);
                timeout += 25000;
                pollResponseTimeoutType.SetDefaultValue(timeout.ToString());
            }
            else
            {
                int defaultTimeout = 25000;
                pollResponseTimeoutType.SetDefaultValue(defaultTimeout.ToString());
            }

            IBuilderParameter pollResponseTimeoutParam = serviceSection.AddParameter(0x0800000E, ConstantsTypesSection.BasetypeValue_UDINT, pollResponseTimeoutNameRef, pollResponseTimeoutType);
            pollResponseTimeoutParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
            pollResponseTimeoutParam.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            pollResponseTimeoutParam.SetAttributeDownload(true);
        }

        /// <summary>
        /// generate Mapping parameters from the RPDO and TPDO mapping objects
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        public void AddMappingParameters(IBuilder6 builder, IBuilderConnector2 connector)
        {
            // Creates one channel parameter per mapped entry of every object in 0x1600 to 0x16FF
            // and of object 0x1A00; other 0x1Axx objects are not read as mapping objects here.
            var communicationSectionSpecificList = GetOdListParamData(ODSection.CommunicationPA);
            // The full list is fetched once so that each mapped index can be resolved against
            // objects from every area.
            var allObjects = GetOdListParamData(ODSection.All);
            
            foreach (var communicationParamItem in communicationSectionSpecificList)
            {
                // Index bytes are printed as hex and parsed back, so bytes 16 00 give '1600' and
                // then 0x1600; an index longer than two bytes overflows UInt16.Parse.
                UInt16 index = UInt16.Parse(ConvertHexValueToString(communicationParamItem.index), NumberStyles.HexNumber);

                //check if it is a Mapping Parameter
                if ((index >= 0x1600 && index <= 0x16FF) ||
                    (index == 0x1A00))
                {
                    // Sub-object 0 holds the entry count as hex text; the actual value overrides
                    // the default when present, and Convert.ToInt32 with base 16 throws on text
                    // that is not hex.
                    var paramItemNumberOfEntries = communicationParamItem.SubObject[0];

                    int numberOfMappedObjects = 0;
                    if (!string.IsNullOrEmpty(paramItemNumberOfEntries.defaultValue))
                    {
                        numberOfMappedObjects = System.Convert.ToInt32(paramItemNumberOfEntries.defaultValue, 16);
                    }

                    if (!string.IsNullOrEmpty(paramItemNumberOfEntries.actualValue))
                    {
                        numberOfMappedObjects = System.Convert.ToInt32(paramItemNumberOfEntries.actualValue, 16);
                    }

                    // A zero count skips the whole object; a non-zero count only gates the loop,
                    // since which entries are read is decided by the sub-objects, the loop
                    // stopping at the first zero entry.
                    if (numberOfMappedObjects == 0)
                    {
                        //skip adding Mapping Objects
                        continue;
                    }

                    // Starts at 1 because sub-object 0 is the count read above; the remaining
                    // sub-objects are taken in array order.
                    for (int i = 1; i < communicationParamItem.SubObject.Length; i++)
                    {
                        var subObject = communicationParamItem.SubObject[i];

                        // Each entry is a packed 64-bit hex value, read default first and then
                        // overridden by a non-empty actual value, as for the count.
                        ulong mappedStructure = 0;

                        if (!string.IsNullOrEmpty(subObject.defaultValue))
                        {
                            mappedStructure = System.Convert.ToUInt64(subObject.defaultValue, 16);
                        }

                        if (!string.IsNullOrEmpty(subObject.actualValue))
                        {
                            mappedStructure = System.Convert.ToUInt64(subObject.actualValue, 16);
                        }

                        if (mappedStructure == 0)
                        {
                            //"The object mapping is complete as soon as a sub-index has a zero value (unused CANopen object)"
                            break;
                        }
                            
                        // Bits 0 to 15 give the mapped object index and bits 16 to 23 its
                        // sub-index; the upper bits are not used. 0x0008000000026200 yields index
                        // 0x6200 and sub-index 0x02.
                        ushort mappedIndex = (UInt16)(mappedStructure & 0xFFFF);
                        byte mappedSubIndex = (byte)((mappedStructure & 0xFF0000) >> 16);
                        byte direction = index == 0x1A00 ? (byte)3 : (byte)4; //According to "Host.cs-ApplicationVariableChannelDirection" -> 3=PV->PC,4=PC->PV

                        //check in Process Data, if this index was already handled
                        byte sameMappingIndexCounter = 0;

                        // Counts earlier entries of the same mapping object that map the same
                        // index and sub-index, so repeated mappings of one variable get distinct
                        // ids; the first occurrence counts 0, the second 1.
                        for (int j = 1; j < i; j++)
                        {
                            ulong mappedStructure2 = 0;

                            var subObject2 = communicationParamItem.SubObject[j];

                            if (!string.IsNullOrEmpty(subObject2.defaultValue))
                            {
                                mappedStructure2 = System.Convert.ToUInt64(subObject2.defaultValue, 16);
                            }

                            if (!string.IsNullOrEmpty(subObject2.actualValue))
                            {
                                mappedStructure2 = System.Convert.ToUInt64(subObject2.actualValue, 16);
                            }

                            if (mappedStructure2 == 0)
                            {
                                continue;
                            }

                            ushort mappedIndex2 = (UInt16)(mappedStructure2 & 0xFFFF);
                            byte mappedSubIndex2 = (byte)((mappedStructure2 & 0xFF0000) >> 16);

                            if (mappedIndex == mappedIndex2
                                && mappedSubIndex == mappedSubIndex2)
                            {
                                sameMappingIndexCounter++;
                            }
                        }



                        // Id layout: occurrence counter in bits 28 to 31, direction in bits 24 to
                        // 27, mapped index in bits 8 to 23, sub-index in bits 0 to 7. Index 0x6200
                        // sub 0x02 in a 0x16xx object gives 0x04620002, its second occurrence
                        // 0x14620002; counters above 15 lose their upper bits in the shift.
                        uint parameterId = (UInt32)sameMappingIndexCounter << 28 | (UInt32)direction << 24 | (UInt32)mappedIndex << 8 | mappedSubIndex; //According to "Host.cs-ExtractParameterId"

                        // Entries of 0x1A00 become input channels and all others output channels,
                        // in step with direction 3 or 4 packed into the id.
                        ChannelType channelType = index == 0x1A00 ? ChannelType.Input : ChannelType.Output;

                        // The mapped object is found by numeric index in the full dictionary; Find
                        // returns null when nothing matches, and sub-objects are searched only
                        // when the object has any.
                        var mappedObject = allObjects.Find(item => int.Parse(ConvertHexValueToString(item.index), NumberStyles.HexNumber) == mappedIndex);
                        t_ObjectSubObject mappedSubObject = null;

                        if (mappedObject?.SubObject != null)
                        {
                            mappedSubObject = mappedObject.SubObject.ToLList().Find(item => int.Parse(ConvertHexValueToString(item.subIndex), NumberStyles.HexNumber) == mappedSubIndex);
                        }

                        string paramName = "";
                        string dataTypeHexValueAsString = "";

                        // Name and data type come from the object first and are replaced by the
                        // sub-object's when it has both a name and a data type; with neither, the
                        // symbol has an empty name part and the data-type text is empty.
                        if (!string.IsNullOrEmpty(mappedObject?.name) && mappedObject.dataType != null)
                        {
                            dataTypeHexValueAsString = GetDataTypeValue(mappedObject.dataType);
                            paramName = mappedObject.name;
                        }

                        if ((mappedSubObject != null && !string.IsNullOrEmpty(mappedSubObject.name)) && mappedSubObject.dataType != null)
                        {
                            dataTypeHexValueAsString = GetDataTypeValue(mappedSubObject.dataType);
                            paramName = mappedSubObject.name;
                        }

                        // A sub-object named 'Output 1' at index 0x6200 sub 2 gives 'Output
                        // 1_I6200_S02', which the cleaning below turns into 'Output1_I6200_S02'.
                        string itemSymbol = paramName + "_I" + mappedIndex.ToString("X4") + "_S" + mappedSubIndex.ToString("X2");
                        string stType = DataTypeSupport.GetIecTypeFromPowerlinkDataType(dataTypeHexValueAsString);
                        string name = createIECcompatibleIdentifierName(itemSymbol);

                        // The cleaned symbol serves as both string-ref id and text; the parameter
                        // has no value type and is downloaded and read-write offline and online.
                        IBuilderStringRef stringRef = builder.AddStringRef(null, name, name);
                        IBuilderParameter parameter = connector.AddParameter((int)parameterId, stType, stringRef, null);
                        parameter.SetAttributeDownload(true);
                        parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                        parameter.SetAttributeOnlineAccess(AccessRight.ReadWrite);
                        parameter.SetAttributeChannel(channelType);  //According to "BuilderParameter.IsChannelParameter()""
                    }
                }
            }
        }


        /// <summary>
        /// Adds all general features parameters
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="wrapper"></param>
        /// <param name="connector"></param>
        private void AddGeneralFeatures(IBuilder6 builder, ISO15745ProfileContainerWrapper wrapper, IBuilderConnector2 connector)
        {

            // General features go into their own section with ids counted up from 0x05000001 in
            // list order, so the order in GetGeneralFeaturesParamData fixes each feature's id;
            // every entry is read-only offline, hidden online and not downloaded.
            int parameterId = 0x05000001;
            IBuilderStringRef GeneralFeaturesSectionNameRef = builder.AddStringRef(null, "GeneralFeatures", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_GENERAL_FEATURES);
            var MyGeneralParamsection = connector.AddParameterSection(GeneralFeaturesSectionNameRef);
            foreach (var item in wrapper.GetGeneralFeaturesParamData())
            {
                // Each value type is created as BYTE with the feature's value text as default,
                // while the parameter is declared with the feature's own base type.
                IBuilderValueType GeneralDataType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
                GeneralDataType.SetDefaultValue(item.DefaultValue);
                IBuilderStringRef GeneralParaNameRef = builder.AddStringRef(null, item.ParamName, item.ParamName);
                IBuilderParameter GeneralPara = MyGeneralParamsection.AddParameter(parameterId, item.ParamType, GeneralParaNameRef, GeneralDataType);
                GeneralPara.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                GeneralPara.SetAttributeOnlineAccess(AccessRight.NotAvailable);
                GeneralPara.SetAttributeDownload(false);
                parameterId += 1;
            }
        }

        //Adds parameter to node for general CN features
        private void AddCNFeatures(IBuilder6 builder, ISO15745ProfileContainerWrapper wrapper, IBuilderConnector2 connector)
        {

            // Same scheme as AddGeneralFeatures for the CN feature list, with ids from 0x06000001,
            // so the three CN features get 0x06000001 to 0x06000003.
            int parameterId = 0x06000001;
            IBuilderStringRef CNFeatures = builder.AddStringRef(null, "CNFeatures", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_CN_FEATURES);
            var MyCNFeatureParamsection = connector.AddParameterSection(CNFeatures);
            foreach (var item in wrapper.GetCNFeaturesParamData())
            {
                IBuilderValueType CNDataType = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
                CNDataType.SetDefaultValue(item.DefaultValue);
                IBuilderStringRef CNParaNameRef = builder.AddStringRef(null, item.ParamName, item.ParamName);
                IBuilderParameter CNPara = MyCNFeatureParamsection.AddParameter(parameterId, item.ParamType, CNParaNameRef, CNDataType);
                CNPara.SetAttributeOfflineAccess(AccessRight.ReadOnly);
                CNPara.SetAttributeOnlineAccess(AccessRight.NotAvailable);
                CNPara.SetAttributeDownload(false);

                parameterId += 1;
            }
        }

        /// <summary>
        /// Adds the object dictionary as sections to the xdd.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="connector"></param>
        protected void AddObjectDictionary(IBuilder6 builder, IBuilderConnector2 connector)
        {
            // Builds an ObjectDictionary section with four area sub-sections in fixed order:
            // communication, manufacturer-specific, standardised device, standardised interface.
            // Each area is filled from the matching GetOdListParamData filter, so objects whose
            // index high byte is 0xC0 or more appear in none.
            IBuilderStringRef objectDictSection = builder.AddStringRef(null, "ObjectDictionary", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_OBJECT_DICTIONARY);
            IBuilderStringRef comAreaSection = builder.AddStringRef(null, "ComArea", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_COM_AREA);
            IBuilderStringRef manuSpecificareaSection = builder.AddStringRef(null, "ManufacturerArea", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_MANU_SPECIFIC_AREA);
            IBuilderStringRef stdDeviceAreaSection = builder.AddStringRef(null, "StdDeviceArea", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_STD_DEVICE_AREA);
            IBuilderStringRef stdInterfaceAreaSection = builder.AddStringRef(null, "StdInterfaceArea", ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_STD_ITF_AREA);


            // Each area section is added to the dictionary section before
            // CreateSpecificProfileArea fills it, so its parameters land beneath it.
            IBuilderParameterSection odParamSection = connector.AddParameterSection(objectDictSection);
            IBuilderParameterSection comAreaSpecificProfileAreaSection = odParamSection.AddParameterSection(comAreaSection);

            var communicationSectionSpecificList = GetOdListParamData(ODSection.CommunicationPA);
            CreateSpecificProfileArea(builder, communicationSectionSpecificList, comAreaSpecificProfileAreaSection);

            IBuilderParameterSection manuSpecificSpecificProfileAreaSection = odParamSection.AddParameterSection(manuSpecificareaSection);

            var manufacturerSectionSpecificList = GetOdListParamData(ODSection.ManufacturerSpecificPA);
            CreateSpecificProfileArea(builder, manufacturerSectionSpecificList, manuSpecificSpecificProfileAreaSection);

            IBuilderParameterSection stdDeviceSpecificProfileAreaSection = odParamSection.AddParameterSection(stdDeviceAreaSection);

            var stdDeviceSectionSpecificList = GetOdListParamData(ODSection.StandardisedDevicePA);
            CreateSpecificProfileArea(builder, stdDeviceSectionSpecificList, stdDeviceSpecificProfileAreaSection);

            IBuilderParameterSection stdInterfaceSpecificProfileAreaSection = odParamSection.AddParameterSection(stdInterfaceAreaSection);

            var stdInterfacesSectionSpecificList = GetOdListParamData(ODSection.StandardisedInterfacePA);
            CreateSpecificProfileArea(builder, stdInterfacesSectionSpecificList, stdInterfaceSpecificProfileAreaSection);
        }

        /// <summary>
        /// Objects without sub-objects get their parameter directly in the area section; an object
        /// with sub-objects gets a section of its own, named after its cleaned name, holding the
        /// object parameter and then one parameter per sub-object in array order.
        /// </summary>
        private void CreateSpecificProfileArea(IBuilder6 builder, LList<t_Object> specificProfileAreaList, IBuilderParameterSection rootParamSection)
        {
            foreach (var rootProfileAreaItem in specificProfileAreaList)
            {
                if (rootProfileAreaItem.SubObject == null || rootProfileAreaItem.SubObject.Length == 0)
                {
                    //handle Root-Object
                    CreateParamForOdSection(rootParamSection, builder, rootProfileAreaItem);
                    continue;
                }

                //handle Root-Object
                string paramSectionName = createIECcompatibleIdentifierName(rootProfileAreaItem.name);
                // The nested section is created before the channel-index filter in
                // CreateParamForOdSection runs, so it is added for every object with sub-objects,
                // even when no parameter is produced for it.
                IBuilderStringRef sectionNameRef = builder.AddStringRef(null, paramSectionName, paramSectionName);

                IBuilderParameterSection paramSection = rootParamSection.AddParameterSection(sectionNameRef);
                CreateParamForOdSection(paramSection, builder, rootProfileAreaItem);

                
                //handle sub-objects
                foreach (var subObject in rootProfileAreaItem.SubObject)
                {
                    CreateSubParamForOdSection(paramSection, builder, rootProfileAreaItem, subObject);
                }
            }
        }

        /// <summary>
        /// Complete-access id: the hex text '1' plus the index plus '00', so index 1600 gives
        /// '1160000', parsed as 0x01160000.
        /// </summary>
        private void CreateParamForOdSection(IBuilderParameterSection parameterSection, IBuilder6 builder, t_Object odObject)
        {
            const string indexPrefix = "1"; //hex 1 -> complete-access, hex2 -> subindex-access 

            var index = ConvertHexValueToString(odObject.index); 
            const string subIndex = "00"; 

            var paddedIndex = indexPrefix + index + subIndex;
            Int32 id = -1;

            // Int32.Parse throws FormatException when the index byte array is empty, because
            // ConvertHexValueToString then returns an empty string.
            int parsedIndex = Int32.Parse(index, NumberStyles.HexNumber);

            // Only indexes in 0x1400 to 0x14FF, 0x1600 to 0x16FF, 0x1800 to 0x18FF or 0x1A00 to
            // 0x1AFF produce a parameter; with the flag below false, every other object returns
            // without adding anything.
            bool IsChannelObject = (parsedIndex >= 0x1400 && parsedIndex <= 0x14FF) ||
                                   (parsedIndex >= 0x1600 && parsedIndex <= 0x16FF) ||
                                   (parsedIndex >= 0x1800 && parsedIndex <= 0x18FF) ||
                                   (parsedIndex >= 0x1A00 && parsedIndex <= 0x1AFF);

            bool getChildrenFromObjVerStat = false;

            if (!IsChannelObject && !getChildrenFromObjVerStat)
                return;

            // With a two-byte index the text has seven hex digits and always fits; a longer index
            // can overflow Int32, and that raises the resource error.
            if (!Int32.TryParse(paddedIndex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
            {
                throw new Exception(Resources.ErrorInParameterIdCalculation);
            }

            // The value is a TOBJECT struct filled element by element; DataType, DefaultValue and
            // ActualValue are set only when the source has them, so otherwise the struct defaults
            // from AddTypes apply.
            IBuilderValueType type = builder.CreateValueType(ConstantsTypesSection.LocalTypeName_TOBJECT);
            type.SetDefaultValue(string.Empty);

            // Index is written as an IEC hex literal, for example 16#1600.
            var stIndex = String.Format("16#{0}", index);
            type.AddElementValue("Index", stIndex);
            
            // The cleaned name is stored as a single-quoted string literal in the Name element,
            // while the parameter's string ref below uses it without quotes.
            string singleQuotedName = createIECcompatibleIdentifierName(odObject.name);
            string name = $"'{singleQuotedName}'";
            type.AddElementValue("Name", name);

            // CalcObjectType throws for any object type other than 7, 8 or 9, and that aborts the
            // whole CreateDevdesc call.
            string objType = CalcObjectType(odObject.objectType);
            type.AddElementValue("ObjectType", objType);

            if (odObject.dataType != null)
            {
                // The element name is upper-cased; an unmatched data type yields an empty DataType
                // element.
                string dataTypeHexString = GetDataTypeValue(odObject.dataType);
                dataTypeHexString = dataTypeHexString.ToUpper();
                type.AddElementValue("DataType", dataTypeHexString);
            }


            // AccessType and PDOmapping are written as their enum values' ToString text.
            type.AddElementValue("AccessType", odObject.accessType.ToString());

            if (odObject.defaultValue != null)
                type.AddElementValue("DefaultValue", odObject.defaultValue);

            if (odObject.actualValue != null)
                type.AddElementValue("ActualValue", odObject.actualValue);

            type.AddElementValue("PDOmapping", odObject.PDOmapping.ToString());


            IBuilderStringRef nameRef00 = builder.AddStringRef(null, singleQuotedName, singleQuotedName);
            IBuilderParameter value00 = parameterSection.AddParameter(id, ConstantsTypesSection.LocalTypeName_TOBJECT, nameRef00, type);

            // Channel objects all lie below 0x2000, so CalcOfflineAccessForObject returns the
            // ReadOnly passed in for every parameter that gets here.
            AccessRight accessRight = CalcOfflineAccessForObject(index, AccessRight.ReadOnly, odObject.accessType.ToString(), odObject.PDOmapping.ToString());

            value00.SetAttributeOfflineAccess(accessRight);
            value00.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            value00.SetAttributeDownload(false);
        }
        /// <summary>
        /// Sub-index-access id: the hex text '2' plus index plus sub-index, so index 1600 sub-index
        /// 01 gives '2160001', parsed as 0x02160001. Sub-objects are filtered by their parent's
        /// index with the same channel ranges as CreateParamForOdSection.
        /// </summary>
        private void CreateSubParamForOdSection(IBuilderParameterSection parameterSection, IBuilder6 builder, t_Object odRootObject, t_ObjectSubObject odSubObject)
        {
            const string indexPrefix = "2"; //hex 1 -> complete-access, hex2 -> subindex-access 

            var index = ConvertHexValueToString(odRootObject.index);
            var subIndex = ConvertHexValueToString(odSubObject.subIndex);
            var name = createIECcompatibleIdentifierName(odSubObject.name);

            int parsedIndex = Int32.Parse(index, NumberStyles.HexNumber);

            bool IsChannelObject = (parsedIndex >= 0x1400 && parsedIndex <= 0x14FF) ||
                                   (parsedIndex >= 0x1600 && parsedIndex <= 0x16FF) ||
                                   (parsedIndex >= 0x1800 && parsedIndex <= 0x18FF) ||
                                   (parsedIndex >= 0x1A00 && parsedIndex <= 0x1AFF);

            bool getChildrenFromObjVerStat = false;

            if (!IsChannelObject && !getChildrenFromObjVerStat)
                return;
            
            var paddedIndex = indexPrefix + index + subIndex;
            Int32 id = -1;

            // A two-byte index and one-byte sub-index give seven hex digits, which always fit;
            // longer arrays can overflow Int32 and raise the resource error.
            if (!Int32.TryParse(paddedIndex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
            {
                throw new Exception(Resources.ErrorInParameterIdCalculation);
            }

            IBuilderValueType type = builder.CreateValueType(ConstantsTypesSection.LocalTypeName_TSUBOBJECT);
            type.SetDefaultValue(string.Empty);

            var stIndex = String.Format("16#{0}", index);
            type.AddElementValue("Index", stIndex);

            // SubIndex is written as an IEC hex literal without leading zeros: '0A' becomes 16#A,
            // and '00' trims to empty and is turned back into 16#0.
            var stSubIndex = subIndex.TrimStart('0');

            if (stSubIndex.Equals(string.Empty))
            {
                stSubIndex = "0";
            }

            stSubIndex = String.Format("16#{0}", stSubIndex);      
            type.AddElementValue("SubIndex", stSubIndex);

            // Unlike the object name, the sub-object name is cleaned but used the same way: quoted
            // in the element, unquoted in the string ref.
            var stName = $"'{name}'";           
            type.AddElementValue("Name", stName);

            string objType = CalcObjectType(odSubObject.objectType);
            type.AddElementValue("ObjectType", objType);

            if (odSubObject.dataType != null)
            {
                string dataTypeHexString = GetDataTypeValue(odSubObject.dataType);
                dataTypeHexString = dataTypeHexString.ToUpper();
                type.AddElementValue("DataType", dataTypeHexString);
            }

            type.AddElementValue("AccessType", odSubObject.accessType.ToString());

            var defaultValueAsString = odSubObject.defaultValue;
            var actualValueAsString = odSubObject.actualValue;

            // For objects 0x1600 to 0x16FF and 0x1A00, an empty actual value is filled from a
            // non-empty default, so the ActualValue element carries the mapping even when the file
            // gives only defaults, matching the default-then-actual reading in
            // AddMappingParameters.
            bool isMappingParam = (parsedIndex >= 0x1600 && parsedIndex <= 0x16FF) || (parsedIndex == 0x1A00);

            if (isMappingParam)
            {
                if (!string.IsNullOrEmpty(odSubObject.defaultValue)
                    && string.IsNullOrEmpty(odSubObject.actualValue))
                {
                    actualValueAsString = odSubObject.defaultValue;
                }
            }

            // Values are added only when non-null, so an empty-string actual value is still
            // written as an element.
            if (defaultValueAsString != null)
                type.AddElementValue("DefaultValue", defaultValueAsString);

            if (actualValueAsString != null)
                type.AddElementValue("ActualValue", actualValueAsString);

            type.AddElementValue("PDOmapping", odSubObject.PDOmapping.ToString());

            IBuilderStringRef nameRef = builder.AddStringRef(null, name, name);
            IBuilderParameter value = parameterSection.AddParameter(id, ConstantsTypesSection.LocalTypeName_TSUBOBJECT, nameRef, type);

            // Channel indexes are exactly the ranges CalcOfflineAccessRightForSubObject treats as
            // communication parameters, so every sub-object parameter that gets here is read-write
            // offline.
            AccessRight accessRight = CalcOfflineAccessRightForSubObject(index, AccessRight.ReadOnly, odSubObject.accessType.ToString(), odSubObject.PDOmapping.ToString());

            value.SetAttributeOfflineAccess(accessRight);
            value.SetAttributeOnlineAccess(AccessRight.NotAvailable);
            value.SetAttributeDownload(false);
        }

        /// <summary>
        /// Removes every character that is not a letter, digit, underscore, dot, @ or hyphen, then
        /// collapses runs of underscores into one: 'Digital In #1' gives 'DigitalIn1' and 'A__B'
        /// gives 'A_B'. A name of only other characters gives an empty string, and a null name
        /// throws ArgumentNullException from Regex.Replace.
        /// </summary>
        private string createIECcompatibleIdentifierName(string origName)
        {
            string parseName = Regex.Replace(origName, @"[^\w\.@-]", "", RegexOptions.None);
            parseName = Regex.Replace(parseName, "_+", "_");
            parseName = parseName.TrimEnd(' ');
            parseName = parseName.TrimStart(' ');
            return parseName;
        }

        /// <summary>
        /// Returns ReadWrite for communication-parameter indexes, ReadOnly for writable objects
        /// above 0x2000 that are not PDO-mappable, and the passed right otherwise.
        /// </summary>
        private AccessRight CalcOfflineAccessRightForSubObject(string indexAsString, AccessRight accessRight, string accessType, string pdoMapping)
        {

            UInt32 index;

            // Index text that fails to parse leaves index at 0, which matches no range and falls
            // through to the passed right.
            UInt32.TryParse(indexAsString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out index);

            bool isComParam = (index >= 0x1400 && index <= 0x14FF)
                              || (index >= 0x1600 && index <= 0x16FF)
                              || (index >= 0x1800 && index <= 0x18FF)
                              || (index >= 0x1A00 && index <= 0x1AFF);


            if (isComParam)
                return AccessRight.ReadWrite;

            // The comparison is strict, so index 0x2000 itself does not count as an application
            // object.
            bool isAppPObject = index > 0x2000;

            // accessType and pdoMapping are enum ToString text, compared without regard to case
            // with 'rw' and 'no'.
            bool isWritable = accessType.Equals("rw", StringComparison.InvariantCultureIgnoreCase);
            bool isNotPdoMappable = pdoMapping.Equals("no", StringComparison.InvariantCultureIgnoreCase);

            if (isAppPObject && isWritable && isNotPdoMappable)
            {
                return AccessRight.ReadOnly;
            }

            return accessRight;
        }

        /// <summary>
        /// Same rule as CalcOfflineAccessRightForSubObject but without the communication-parameter
        /// shortcut, so channel objects keep the passed right.
        /// </summary>
        private AccessRight CalcOfflineAccessForObject(string indexAsString, AccessRight accessRight, string accessType, string pdoMapping)
        {

            UInt32 index;

            UInt32.TryParse(indexAsString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out index);

            bool isAppPObject = index > 0x2000;

            bool isWritable = accessType.Equals("rw", StringComparison.InvariantCultureIgnoreCase);
            bool isNotPdoMappable = pdoMapping.Equals("no", StringComparison.InvariantCultureIgnoreCase);

            if (isAppPObject && isWritable && isNotPdoMappable)
            {
                return AccessRight.ReadOnly;
            }

            return accessRight;
        }


        /// <summary>
        /// Adds the type section to the xdd.
        /// </summary>
        /// <param name="builder"></param>
        protected void AddTypes(IBuilder6 builder)
        {

            // Registers the shared enum and struct types before any parameter names them; object
            // access types are ro=1, wo=2, rw=3 and const=4.
            IBuilderEnumType EnumObjAccess = builder.AddEnumType("t_ObjectAccessType", ConstantsTypesSection.BasetypeValue_INT);
            IBuilderValueType EntrRO = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrRO.SetDefaultValue("1");
            IBuilderStringRef StringName = builder.AddStringRef(null, "ro", "ro");
            EnumObjAccess.AddEnum("ro", EntrRO, StringName);
            IBuilderValueType EntrWO = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrWO.SetDefaultValue("2");
            StringName = builder.AddStringRef(null, "wo", "wo");
            EnumObjAccess.AddEnum("wo", EntrWO, StringName);
            IBuilderValueType EntrRW = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrRW.SetDefaultValue("3");
            StringName = builder.AddStringRef(null, "rw", "rw");
            EnumObjAccess.AddEnum("rw", EntrRW, StringName);
            IBuilderValueType EntrCONST = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrCONST.SetDefaultValue("4");
            StringName = builder.AddStringRef(null, "const", "const");
            EnumObjAccess.AddEnum("const", EntrCONST, StringName);


            // PDO-mapping enum: no=1, default=2, optional=3, TPDO=4 and RPDO=5.
            IBuilderEnumType EnumObjPDOAccess = builder.AddEnumType("t_ObjectPDOMapping", ConstantsTypesSection.BasetypeValue_INT);
            IBuilderValueType EntrNO = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrNO.SetDefaultValue("1");
            StringName = builder.AddStringRef(null, "no", "no");
            EnumObjPDOAccess.AddEnum("no", EntrNO, StringName);
            IBuilderValueType EntrDEFAULT = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrDEFAULT.SetDefaultValue("2");
            StringName = builder.AddStringRef(null, "default", "default");
            EnumObjPDOAccess.AddEnum("default", EntrDEFAULT, StringName);
            IBuilderValueType EntrOPTIONAL = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrOPTIONAL.SetDefaultValue("3");
            StringName = builder.AddStringRef(null, "optional", "optional");
            EnumObjPDOAccess.AddEnum("optional", EntrOPTIONAL, StringName);
            IBuilderValueType EntrTPDO = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrTPDO.SetDefaultValue("4");
            StringName = builder.AddStringRef(null, "TPDO", "TPDO");
            EnumObjPDOAccess.AddEnum("TPDO", EntrTPDO, StringName);
            IBuilderValueType EntrRPDO = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            EntrRPDO.SetDefaultValue("5");
            StringName = builder.AddStringRef(null, "RPDO", "RPDO");
            EnumObjPDOAccess.AddEnum("RPDO", EntrRPDO, StringName);


            // Object-type enum with NULL=0 and DEFTYPE to RECORD as 5 to 9; CalcObjectType only
            // ever writes VAR, ARRAY or RECORD into the ObjectType element.
            IBuilderEnumType EnumObjectType = builder.AddEnumType("t_ObjectType", ConstantsTypesSection.BasetypeValue_INT);
            IBuilderValueType ObjType00 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            ObjType00.SetDefaultValue("0");
            StringName = builder.AddStringRef(null, "NULL", "NULL");
            EnumObjectType.AddEnum("NULL", ObjType00, StringName);
            IBuilderValueType ObjType05 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            ObjType05.SetDefaultValue("5");
            StringName = builder.AddStringRef(null, "DEFTYPE", "DEFTYPE");
            EnumObjectType.AddEnum("DEFTYPE", ObjType05, StringName);
            IBuilderValueType ObjType06 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            ObjType06.SetDefaultValue("6");
            StringName = builder.AddStringRef(null, "DEFSTRUCT", "DEFSTRUCT");
            EnumObjectType.AddEnum("DEFSTRUCT", ObjType06, StringName);
            IBuilderValueType ObjType07 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            ObjType07.SetDefaultValue("7");
            StringName = builder.AddStringRef(null, "VAR", "VAR");
            EnumObjectType.AddEnum("VAR", ObjType07, StringName);
            IBuilderValueType ObjType08 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            ObjType08.SetDefaultValue("8");
            StringName = builder.AddStringRef(null, "ARRAY", "ARRAY");
            EnumObjectType.AddEnum("ARRAY", ObjType08, StringName);
            IBuilderValueType ObjType09 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            ObjType09.SetDefaultValue("9");
            StringName = builder.AddStringRef(null, "RECORD", "RECORD");
            EnumObjectType.AddEnum("RECORD", ObjType09, StringName);


            // Each entry pairs an element name with a 16#-coded value and a display text; this
            // enum is the component type of the DataType element that the object-dictionary
            // parameters fill with an upper-cased data-type name.
            IBuilderEnumType EnumDataType = builder.AddEnumType("t_DataType", ConstantsTypesSection.BasetypeValue_INT);
            IBuilderValueType DatType01 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType01.SetDefaultValue("16#0001");
            StringName = builder.AddStringRef(null, "BOOLEAN", "BOOL");
            EnumDataType.AddEnum("BOOLEAN", DatType01, StringName);  //DT1
            IBuilderValueType DatType02 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType02.SetDefaultValue("16#0002");
            StringName = builder.AddStringRef(null, "SINT", "SINT");
            EnumDataType.AddEnum("INTEGER8", DatType02, StringName);  //DT2
            IBuilderValueType DatType03 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType03.SetDefaultValue("16#0003");
            StringName = builder.AddStringRef(null, "INT", "INT");
            EnumDataType.AddEnum("INTEGER16", DatType03, StringName);  //DT3
            IBuilderValueType DatType04 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType04.SetDefaultValue("16#0004");
            StringName = builder.AddStringRef(null, "DINT", "DINT");
            EnumDataType.AddEnum("INTEGER32", DatType04, StringName);  //DT4
            IBuilderValueType DatType05 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType05.SetDefaultValue("16#0005");
            StringName = builder.AddStringRef(null, "USINT", "USINT");
            EnumDataType.AddEnum("UNSIGNED8", DatType05, StringName);  //DT5
            IBuilderValueType DatType06 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType06.SetDefaultValue("16#0006");
            StringName = builder.AddStringRef(null, "UINT", "UINT");
            EnumDataType.AddEnum("UNSIGNED16", DatType06, StringName);  //DT6
            IBuilderValueType DatType07 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType07.SetDefaultValue("16#0007");
            StringName = builder.AddStringRef(null, "UDINT", "UDINT");
            EnumDataType.AddEnum("UNSIGNED32", DatType07, StringName);  //DT7
            IBuilderValueType DatType08 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType08.SetDefaultValue("16#0008");
            StringName = builder.AddStringRef(null, "REAL", "REAL");
            EnumDataType.AddEnum("REAL32", DatType08, StringName);  //DT8
            IBuilderValueType DatType09 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType09.SetDefaultValue("16#0009");
            StringName = builder.AddStringRef(null, "STRING", "STRING");
            EnumDataType.AddEnum("VISIBLE_STRING", DatType09, StringName);  //DT9
            IBuilderValueType DatType10 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType10.SetDefaultValue("16#0010");
            StringName = builder.AddStringRef(null, "ARRAYS3", "ARRAY[1..3] of SINT");
            EnumDataType.AddEnum("INTEGER24", DatType10, StringName);  //DT10
            IBuilderValueType DatType11 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType11.SetDefaultValue("16#0011");
            StringName = builder.AddStringRef(null, "LREAL", "LREAL");
            EnumDataType.AddEnum("REAL64", DatType11, StringName);  //DT11
            IBuilderValueType DatType12 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType12.SetDefaultValue("16#0012");
            StringName = builder.AddStringRef(null, "ARRAYS4", "ARRAY[1..5] of SINT");
            EnumDataType.AddEnum("INTEGER40", DatType12, StringName);  //DT12
            IBuilderValueType DatType13 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType13.SetDefaultValue("16#0013");
            StringName = builder.AddStringRef(null, "ARRAYS6", "ARRAY[1..6] of SINT");
            EnumDataType.AddEnum("INTEGER48", DatType13, StringName);  //DT13
            IBuilderValueType DatType14 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType14.SetDefaultValue("16#0014");
            StringName = builder.AddStringRef(null, "ARRAYS7", "ARRAY[1..7] of SINT");
            EnumDataType.AddEnum("INTEGER56", DatType14, StringName);  //DT14
            IBuilderValueType DatType15 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType15.SetDefaultValue("16#0015");
            StringName = builder.AddStringRef(null, "LINT", "LINT");
            EnumDataType.AddEnum("INTEGER64", DatType15, StringName);  //DT15
            IBuilderValueType DatType16 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType16.SetDefaultValue("16#000A");
            StringName = builder.AddStringRef(null, "STRING", "STRING");
            EnumDataType.AddEnum("OCTET_STRING", DatType16, StringName);  //DT16
            IBuilderValueType DatType17 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType17.SetDefaultValue("16#000B");
            StringName = builder.AddStringRef(null, "WSTRING", "WSTRING");
            EnumDataType.AddEnum("UNICODE_STRING", DatType17, StringName);  //DT17
            IBuilderValueType DatType18 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType18.SetDefaultValue("16#000C");
            StringName = builder.AddStringRef(null, "TIME_OF_DAY", "TIME_OF_DAY");
            EnumDataType.AddEnum("TIME_OF_DAY", DatType18, StringName);  //DT18
            IBuilderValueType DatType19 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType19.SetDefaultValue("16#000D");
            StringName = builder.AddStringRef(null, "TIME", "TIME");
            EnumDataType.AddEnum("TIME_DIFF", DatType19, StringName);  //DT19
            IBuilderValueType DatType20 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType20.SetDefaultValue("16#000F");
            StringName = builder.AddStringRef(null, "ARRAY255", "DOMAIN");
            EnumDataType.AddEnum("DOMAIN", DatType20, StringName);  //DT20
            IBuilderValueType DatType21 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType21.SetDefaultValue("16#0016");
            StringName = builder.AddStringRef(null, "ARRAYU3", "ARRAY[1..3] of USINT");
            EnumDataType.AddEnum("UNSIGNED24", DatType21, StringName);  //DT21
            IBuilderValueType DatType22 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType22.SetDefaultValue("16#0018");
            StringName = builder.AddStringRef(null, "ARRAYU5", "ARRAY[1..5] of USINT");
            EnumDataType.AddEnum("UNSIGNED40", DatType22, StringName);  //DT22
            IBuilderValueType DatType23 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType23.SetDefaultValue("16#0019");
            StringName = builder.AddStringRef(null, "ARRAYU6", "ARRAY[1..6] of USINT");
            EnumDataType.AddEnum("UNSIGNED48", DatType23, StringName);  //DT23
            IBuilderValueType DatType24 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType24.SetDefaultValue("16#001A");
            StringName = builder.AddStringRef(null, "ARRAYU7", "ARRAY[1..7] of USINT");
            EnumDataType.AddEnum("UNSIGNED56", DatType24, StringName);  //DT24
            IBuilderValueType DatType27 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType27.SetDefaultValue("16#001B");
            StringName = builder.AddStringRef(null, "ULINT", "ULINT");
            EnumDataType.AddEnum("UNSIGNED64", DatType27, StringName);  //DT27
            IBuilderValueType DatType28 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType28.SetDefaultValue("16#0401");
            StringName = builder.AddStringRef(null, "MAC_ADDRESS", "MAC_ADDRESS");
            EnumDataType.AddEnum("MAC_ADDRESS", DatType28, StringName);  //DT28
            IBuilderValueType DatType29 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType29.SetDefaultValue("16#0402");
            StringName = builder.AddStringRef(null, "IP_ADDRESS", "IP_ADDRESS");
            EnumDataType.AddEnum("IP_ADDRESS", DatType29, StringName);  //DT29
            IBuilderValueType DatType30 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType30.SetDefaultValue("16#0403");
            StringName = builder.AddStringRef(null, "NETTIME", "NETTIME");
            EnumDataType.AddEnum("NETTIME", DatType30, StringName);  //DT30
            IBuilderValueType DatType31 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            DatType31.SetDefaultValue("16#04FF");
            StringName = builder.AddStringRef(null, "SPECIALTYPE", "SPECIALTYPE");
            EnumDataType.AddEnum("SPECIALTYPE", DatType31, StringName);  //DT255






            // Node-type enum on a BYTE base used by the Node_Type service parameter, whose default
            // Normal selects entry 1.
            IBuilderEnumType tNodeType = builder.AddEnumType(ConstantsTypesSection.LocalTypeName_TNODETYPE, ConstantsTypesSection.BasetypeValue_BYTE);
            IBuilderValueType EntrTNodeType1 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            EntrTNodeType1.SetDefaultValue("1");
            StringName = builder.AddStringRef(null, "Normal", "Normal");
            tNodeType.AddEnum("Normal", EntrTNodeType1, StringName);
            IBuilderValueType EntrTNodeType2 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            EntrTNodeType2.SetDefaultValue("2");
            StringName = builder.AddStringRef(null, "Chained", "Chained");
            tNodeType.AddEnum("Chained", EntrTNodeType2, StringName);
            IBuilderValueType EntrTNodeType3 = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_UINT);
            EntrTNodeType3.SetDefaultValue("3");
            StringName = builder.AddStringRef(null, "AsyncOnly", "AsyncOnly");
            tNodeType.AddEnum("AsyncOnly", EntrTNodeType3, StringName);

            // The component names of this struct are the element names CreateParamForOdSection
            // fills; DataType, AccessType and PDOmapping default to 0 and the two value strings to
            // an empty literal.
            IBuilderStructType TObject = builder.AddStructType(ConstantsTypesSection.LocalTypeName_TOBJECT);
            IBuilderStringRef TObjName = builder.AddStringRef(null, "Index", "Index");
            TObject.AddComponent("Index", ConstantsTypesSection.BasetypeValue_UINT, null, TObjName);
            TObjName = builder.AddStringRef(null, "Name", "Name");
            TObject.AddComponent("Name", ConstantsTypesSection.BasetypeValue_STRING, null, TObjName);
            TObjName = builder.AddStringRef(null, "ObjectType", "t_ObjectType");
            TObject.AddComponent("ObjectType", ConstantsTypesSection.LocalTypeValue_TOBJECTTYPE, null, TObjName);
            TObjName = builder.AddStringRef(null, "DataType", "t_DataType");
            IBuilderValueType TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TObject.AddComponent("DataType", ConstantsTypesSection.LocalTypeValue_TDATATYPE, TObjInit, TObjName);
            TObjName = builder.AddStringRef(null, "AccessType", "AccessType");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TObject.AddComponent("AccessType", ConstantsTypesSection.LocalTypeValue_TOBJECTACCESSTYPE, TObjInit, TObjName);
            TObjName = builder.AddStringRef(null, "DefaultValue", "DefaultValue");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("''");
            TObject.AddComponent("DefaultValue", ConstantsTypesSection.BasetypeValue_STRING, TObjInit, TObjName);
            TObjName = builder.AddStringRef(null, "ActualValue", "ActualValue");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("''");
            TObject.AddComponent("ActualValue", ConstantsTypesSection.BasetypeValue_STRING, TObjInit, TObjName);
            TObjName = builder.AddStringRef(null, "PDOmapping", "PDOmapping");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TObject.AddComponent("PDOmapping", ConstantsTypesSection.LocalTypeValue_TOBJECTPDOMAPPING, TObjInit, TObjName);


            // The sub-object struct repeats the object struct with a BYTE SubIndex component after
            // Index, which CreateSubParamForOdSection fills with the trimmed 16# literal.
            IBuilderStructType TSubObject = builder.AddStructType(ConstantsTypesSection.LocalTypeName_TSUBOBJECT);
            IBuilderStringRef TSubObjName = builder.AddStringRef(null, "Index", "Index");
            TSubObject.AddComponent("Index", ConstantsTypesSection.BasetypeValue_UINT, null, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "SubIndex", "SubIndex");
            TSubObject.AddComponent("SubIndex", ConstantsTypesSection.BasetypeValue_BYTE, null, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "Name", "Name");
            TSubObject.AddComponent("Name", ConstantsTypesSection.BasetypeValue_STRING, null, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "ObjectType", "t_ObjectType");
            TSubObject.AddComponent("ObjectType", ConstantsTypesSection.LocalTypeValue_TOBJECTTYPE, null, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "DataType", "t_DataType");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TSubObject.AddComponent("DataType", ConstantsTypesSection.LocalTypeValue_TDATATYPE, TObjInit, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "AccessType", "AccessType");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TSubObject.AddComponent("AccessType", ConstantsTypesSection.LocalTypeValue_TOBJECTACCESSTYPE, TObjInit, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "DefaultValue", "DefaultValue");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("''");
            TSubObject.AddComponent("DefaultValue", ConstantsTypesSection.BasetypeValue_STRING, TObjInit, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "ActualValue", "ActualValue");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("''");
            TSubObject.AddComponent("ActualValue", ConstantsTypesSection.BasetypeValue_STRING, TObjInit, TSubObjName);
            TSubObjName = builder.AddStringRef(null, "PDOmapping", "PDOmapping");
            TObjInit = builder.CreateValueType(ConstantsTypesSection.BasetypeValue_BYTE);
            TObjInit.SetDefaultValue("0");
            TSubObject.AddComponent("PDOmapping", ConstantsTypesSection.LocalTypeValue_TOBJECTPDOMAPPING, TObjInit, TSubObjName);
        }

        /// <summary>
        /// Joins the bytes as two-digit uppercase hex in array order: {0x16, 0x00} gives '1600' and
        /// {0x0A} gives '0A'. An empty array gives an empty string, which makes the callers'
        /// Int32.Parse and UInt16.Parse throw.
        /// </summary>
        private string ConvertHexValueToString(byte[] indexArr)
        {
            return BitConverter.ToString(indexArr).Replace("-", string.Empty);
        }      

        /// <summary>
        /// Maps 7, 8 and 9 to VAR, ARRAY and RECORD, names of entries in the t_ObjectType enum; any
        /// other code, including the NULL, DEFTYPE and DEFSTRUCT codes that enum also lists, throws
        /// with the resource message.
        /// </summary>
        private string CalcObjectType(byte objectType)
        {
            if (objectType == 0x7)
                return "VAR";
            if (objectType == 0x8)
                return "ARRAY";
            if (objectType == 0x9)
                return "RECORD";

            throw new Exception(string.Format(Resources.NotSupportedType_0, objectType.ToString()));
        }


        #endregion
    }
}
