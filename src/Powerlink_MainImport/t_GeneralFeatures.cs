namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_GeneralFeatures
    {

        private bool cFMConfigManagerField;
        private bool dLLErrBadPhysModeField;
        private bool dLLErrMacBufferField;
        private bool dLLFeatureCNField;
        private bool dLLFeatureMNField;
        private uint nMTBootTimeNotActiveField;
        private uint nMTCycleTimeGranularityField;
        private uint nMTCycleTimeMaxField;
        private uint nMTCycleTimeMinField;
        private uint nMTMinRedCycleTimeField;
        private uint nMTEmergencyQueueSizeField;
        private uint nMTErrorEntriesField;
        private bool nMTExtNmtCmdsField;
        private bool nMTFlushArpEntryField;
        private bool nMTIsochronousField;
        private bool nMTNetHostNameSetField;
        private byte nMTMaxCNNodeIDField;
        private byte nMTMaxCNNumberField;
        private byte nMTMaxHeartbeatsField;
        private bool nMTNodeIDByHWField;
        private bool nMTNodeIDBySWField;
        private uint nMTProductCodeField;
        private bool nMTPublishActiveNodesField;
        private bool nMTPublishConfigNodesField;
        private bool nMTPublishEmergencyNewField;
        private bool nMTPublishNodeStateField;
        private bool nMTPublishOperationalField;
        private bool nMTPublishPreOp1Field;
        private bool nMTPublishPreOp2Field;
        private bool nMTPublishReadyToOpField;
        private bool nMTPublishStoppedField;
        private bool nMTPublishTimeField;
        private uint nMTRevisionNoField;
        private bool nWLForwardField;
        private bool nWLICMPSupportField;
        private bool nWLIPSupportField;
        private bool pDODynamicMappingField;
        private byte pDOGranularityField;
        private uint pDOMaxDescrMemField;
        private byte pDORPDOChannelObjectsField;
        private ushort pDORPDOChannelsField;
        private uint pDORPDOCycleDataLimField;
        private ushort pDORPDOOverallObjectsField;
        private bool pDOSelfReceiptField;
        private byte pDOTPDOChannelObjectsField;
        private uint pDOTPDOCycleDataLimField;
        private ushort pDOTPDOOverallObjectsField;
        private byte pHYExtEPLPortsField;
        private uint pHYHubDelayField;
        private bool pHYHubIntegratedField;
        private uint pHYHubJitterField;
        private bool rT1RT1SecuritySupportField;
        private bool rT1RT1SupportField;
        private bool rT2RT2SupportField;
        private bool sDOClientField;
        private bool sDOCmdFileReadField;
        private bool sDOCmdFileWriteField;
        private bool sDOCmdLinkNameField;
        private bool sDOCmdReadAllByIndexField;
        private bool sDOCmdReadByNameField;
        private bool sDOCmdReadMultParamField;
        private bool sDOCmdWriteAllByIndexField;
        private bool sDOCmdWriteByNameField;
        private bool sDOCmdWriteMultParamField;
        private uint sDOMaxConnectionsField;
        private uint sDOMaxParallelConnectionsField;
        private ushort sDOSeqLayerTxHistorySizeField;
        private bool sDOServerField;
        private bool sDOSupportASndField;
        private bool sDOSupportPDOField;
        private bool sDOSupportUdpIpField;
        private bool dLLMultiplePReqPResField;

        public t_GeneralFeatures()
        {
            this.cFMConfigManagerField = false;
            this.dLLErrBadPhysModeField = false;
            this.dLLErrMacBufferField = false;
            this.dLLFeatureCNField = true;
            this.nMTCycleTimeGranularityField = ((uint)(1));
            this.nMTMinRedCycleTimeField = ((uint)(0));
            this.nMTEmergencyQueueSizeField = ((uint)(0));
            this.nMTExtNmtCmdsField = false;
            this.nMTFlushArpEntryField = false;
            this.nMTIsochronousField = true;
            this.nMTNetHostNameSetField = false;
            this.nMTMaxCNNodeIDField = ((byte)(239));
            this.nMTMaxCNNumberField = ((byte)(239));
            this.nMTMaxHeartbeatsField = ((byte)(254));
            this.nMTNodeIDByHWField = true;
            this.nMTNodeIDBySWField = false;
            this.nMTProductCodeField = ((uint)(0));
            this.nMTPublishActiveNodesField = false;
            this.nMTPublishConfigNodesField = false;
            this.nMTPublishEmergencyNewField = false;
            this.nMTPublishNodeStateField = false;
            this.nMTPublishOperationalField = false;
            this.nMTPublishPreOp1Field = false;
            this.nMTPublishPreOp2Field = false;
            this.nMTPublishReadyToOpField = false;
            this.nMTPublishStoppedField = false;
            this.nMTPublishTimeField = false;
            this.nMTRevisionNoField = ((uint)(0));
            this.nWLForwardField = false;
            this.nWLICMPSupportField = false;
            this.nWLIPSupportField = true;
            this.pDODynamicMappingField = true;
            this.pDOGranularityField = ((byte)(8));
            this.pDOMaxDescrMemField = uint.MaxValue;
            this.pDORPDOChannelObjectsField = ((byte)(254));
            this.pDORPDOChannelsField = ((ushort)(256));
            this.pDORPDOCycleDataLimField = uint.MaxValue;
            this.pDORPDOOverallObjectsField = ushort.MaxValue;
            this.pDOSelfReceiptField = false;
            this.pDOTPDOChannelObjectsField = ((byte)(254));
            this.pDOTPDOCycleDataLimField = uint.MaxValue;
            this.pDOTPDOOverallObjectsField = ushort.MaxValue;
            this.pHYExtEPLPortsField = ((byte)(2));
            this.pHYHubDelayField = ((uint)(460));
            this.pHYHubIntegratedField = true;
            this.pHYHubJitterField = ((uint)(70));
            this.rT1RT1SecuritySupportField = false;
            this.rT1RT1SupportField = false;
            this.rT2RT2SupportField = false;
            this.sDOClientField = true;
            this.sDOCmdFileReadField = false;
            this.sDOCmdFileWriteField = false;
            this.sDOCmdLinkNameField = false;
            this.sDOCmdReadAllByIndexField = false;
            this.sDOCmdReadByNameField = false;
            this.sDOCmdReadMultParamField = false;
            this.sDOCmdWriteAllByIndexField = false;
            this.sDOCmdWriteByNameField = false;
            this.sDOCmdWriteMultParamField = false;
            this.sDOMaxConnectionsField = ((uint)(1));
            this.sDOMaxParallelConnectionsField = ((uint)(1));
            this.sDOSeqLayerTxHistorySizeField = ((ushort)(5));
            this.sDOServerField = true;
            this.sDOSupportASndField = false;
            this.sDOSupportPDOField = false;
            this.sDOSupportUdpIpField = false;
            this.dLLMultiplePReqPResField = false;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool CFMConfigManager
        {
            get
            {
                return this.cFMConfigManagerField;
            }
            set
            {
                this.cFMConfigManagerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DLLErrBadPhysMode
        {
            get
            {
                return this.dLLErrBadPhysModeField;
            }
            set
            {
                this.dLLErrBadPhysModeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DLLErrMacBuffer
        {
            get
            {
                return this.dLLErrMacBufferField;
            }
            set
            {
                this.dLLErrMacBufferField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool DLLFeatureCN
        {
            get
            {
                return this.dLLFeatureCNField;
            }
            set
            {
                this.dLLFeatureCNField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DLLFeatureMN
        {
            get
            {
                return this.dLLFeatureMNField;
            }
            set
            {
                this.dLLFeatureMNField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint NMTBootTimeNotActive
        {
            get
            {
                return this.nMTBootTimeNotActiveField;
            }
            set
            {
                this.nMTBootTimeNotActiveField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "1")]
        public uint NMTCycleTimeGranularity
        {
            get
            {
                return this.nMTCycleTimeGranularityField;
            }
            set
            {
                this.nMTCycleTimeGranularityField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint NMTCycleTimeMax
        {
            get
            {
                return this.nMTCycleTimeMaxField;
            }
            set
            {
                this.nMTCycleTimeMaxField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint NMTCycleTimeMin
        {
            get
            {
                return this.nMTCycleTimeMinField;
            }
            set
            {
                this.nMTCycleTimeMinField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint NMTMinRedCycleTime
        {
            get
            {
                return this.nMTMinRedCycleTimeField;
            }
            set
            {
                this.nMTMinRedCycleTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint NMTEmergencyQueueSize
        {
            get
            {
                return this.nMTEmergencyQueueSizeField;
            }
            set
            {
                this.nMTEmergencyQueueSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint NMTErrorEntries
        {
            get
            {
                return this.nMTErrorEntriesField;
            }
            set
            {
                this.nMTErrorEntriesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTExtNmtCmds
        {
            get
            {
                return this.nMTExtNmtCmdsField;
            }
            set
            {
                this.nMTExtNmtCmdsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTFlushArpEntry
        {
            get
            {
                return this.nMTFlushArpEntryField;
            }
            set
            {
                this.nMTFlushArpEntryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NMTIsochronous
        {
            get
            {
                return this.nMTIsochronousField;
            }
            set
            {
                this.nMTIsochronousField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTNetHostNameSet
        {
            get
            {
                return this.nMTNetHostNameSetField;
            }
            set
            {
                this.nMTNetHostNameSetField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "239")]
        public byte NMTMaxCNNodeID
        {
            get
            {
                return this.nMTMaxCNNodeIDField;
            }
            set
            {
                this.nMTMaxCNNodeIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "239")]
        public byte NMTMaxCNNumber
        {
            get
            {
                return this.nMTMaxCNNumberField;
            }
            set
            {
                this.nMTMaxCNNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "254")]
        public byte NMTMaxHeartbeats
        {
            get
            {
                return this.nMTMaxHeartbeatsField;
            }
            set
            {
                this.nMTMaxHeartbeatsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NMTNodeIDByHW
        {
            get
            {
                return this.nMTNodeIDByHWField;
            }
            set
            {
                this.nMTNodeIDByHWField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTNodeIDBySW
        {
            get
            {
                return this.nMTNodeIDBySWField;
            }
            set
            {
                this.nMTNodeIDBySWField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint NMTProductCode
        {
            get
            {
                return this.nMTProductCodeField;
            }
            set
            {
                this.nMTProductCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishActiveNodes
        {
            get
            {
                return this.nMTPublishActiveNodesField;
            }
            set
            {
                this.nMTPublishActiveNodesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishConfigNodes
        {
            get
            {
                return this.nMTPublishConfigNodesField;
            }
            set
            {
                this.nMTPublishConfigNodesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishEmergencyNew
        {
            get
            {
                return this.nMTPublishEmergencyNewField;
            }
            set
            {
                this.nMTPublishEmergencyNewField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishNodeState
        {
            get
            {
                return this.nMTPublishNodeStateField;
            }
            set
            {
                this.nMTPublishNodeStateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishOperational
        {
            get
            {
                return this.nMTPublishOperationalField;
            }
            set
            {
                this.nMTPublishOperationalField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishPreOp1
        {
            get
            {
                return this.nMTPublishPreOp1Field;
            }
            set
            {
                this.nMTPublishPreOp1Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishPreOp2
        {
            get
            {
                return this.nMTPublishPreOp2Field;
            }
            set
            {
                this.nMTPublishPreOp2Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishReadyToOp
        {
            get
            {
                return this.nMTPublishReadyToOpField;
            }
            set
            {
                this.nMTPublishReadyToOpField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishStopped
        {
            get
            {
                return this.nMTPublishStoppedField;
            }
            set
            {
                this.nMTPublishStoppedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NMTPublishTime
        {
            get
            {
                return this.nMTPublishTimeField;
            }
            set
            {
                this.nMTPublishTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "0")]
        public uint NMTRevisionNo
        {
            get
            {
                return this.nMTRevisionNoField;
            }
            set
            {
                this.nMTRevisionNoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NWLForward
        {
            get
            {
                return this.nWLForwardField;
            }
            set
            {
                this.nWLForwardField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool NWLICMPSupport
        {
            get
            {
                return this.nWLICMPSupportField;
            }
            set
            {
                this.nWLICMPSupportField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool NWLIPSupport
        {
            get
            {
                return this.nWLIPSupportField;
            }
            set
            {
                this.nWLIPSupportField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool PDODynamicMapping
        {
            get
            {
                return this.pDODynamicMappingField;
            }
            set
            {
                this.pDODynamicMappingField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "8")]
        public byte PDOGranularity
        {
            get
            {
                return this.pDOGranularityField;
            }
            set
            {
                this.pDOGranularityField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "4294967295")]
        public uint PDOMaxDescrMem
        {
            get
            {
                return this.pDOMaxDescrMemField;
            }
            set
            {
                this.pDOMaxDescrMemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "254")]
        public byte PDORPDOChannelObjects
        {
            get
            {
                return this.pDORPDOChannelObjectsField;
            }
            set
            {
                this.pDORPDOChannelObjectsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "256")]
        public ushort PDORPDOChannels
        {
            get
            {
                return this.pDORPDOChannelsField;
            }
            set
            {
                this.pDORPDOChannelsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "4294967295")]
        public uint PDORPDOCycleDataLim
        {
            get
            {
                return this.pDORPDOCycleDataLimField;
            }
            set
            {
                this.pDORPDOCycleDataLimField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "65535")]
        public ushort PDORPDOOverallObjects
        {
            get
            {
                return this.pDORPDOOverallObjectsField;
            }
            set
            {
                this.pDORPDOOverallObjectsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool PDOSelfReceipt
        {
            get
            {
                return this.pDOSelfReceiptField;
            }
            set
            {
                this.pDOSelfReceiptField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "254")]
        public byte PDOTPDOChannelObjects
        {
            get
            {
                return this.pDOTPDOChannelObjectsField;
            }
            set
            {
                this.pDOTPDOChannelObjectsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "4294967295")]
        public uint PDOTPDOCycleDataLim
        {
            get
            {
                return this.pDOTPDOCycleDataLimField;
            }
            set
            {
                this.pDOTPDOCycleDataLimField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "65535")]
        public ushort PDOTPDOOverallObjects
        {
            get
            {
                return this.pDOTPDOOverallObjectsField;
            }
            set
            {
                this.pDOTPDOOverallObjectsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(byte), "2")]
        public byte PHYExtEPLPorts
        {
            get
            {
                return this.pHYExtEPLPortsField;
            }
            set
            {
                this.pHYExtEPLPortsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "460")]
        public uint PHYHubDelay
        {
            get
            {
                return this.pHYHubDelayField;
            }
            set
            {
                this.pHYHubDelayField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool PHYHubIntegrated
        {
            get
            {
                return this.pHYHubIntegratedField;
            }
            set
            {
                this.pHYHubIntegratedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "70")]
        public uint PHYHubJitter
        {
            get
            {
                return this.pHYHubJitterField;
            }
            set
            {
                this.pHYHubJitterField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RT1RT1SecuritySupport
        {
            get
            {
                return this.rT1RT1SecuritySupportField;
            }
            set
            {
                this.rT1RT1SecuritySupportField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RT1RT1Support
        {
            get
            {
                return this.rT1RT1SupportField;
            }
            set
            {
                this.rT1RT1SupportField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RT2RT2Support
        {
            get
            {
                return this.rT2RT2SupportField;
            }
            set
            {
                this.rT2RT2SupportField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SDOClient
        {
            get
            {
                return this.sDOClientField;
            }
            set
            {
                this.sDOClientField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdFileRead
        {
            get
            {
                return this.sDOCmdFileReadField;
            }
            set
            {
                this.sDOCmdFileReadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdFileWrite
        {
            get
            {
                return this.sDOCmdFileWriteField;
            }
            set
            {
                this.sDOCmdFileWriteField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdLinkName
        {
            get
            {
                return this.sDOCmdLinkNameField;
            }
            set
            {
                this.sDOCmdLinkNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdReadAllByIndex
        {
            get
            {
                return this.sDOCmdReadAllByIndexField;
            }
            set
            {
                this.sDOCmdReadAllByIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdReadByName
        {
            get
            {
                return this.sDOCmdReadByNameField;
            }
            set
            {
                this.sDOCmdReadByNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdReadMultParam
        {
            get
            {
                return this.sDOCmdReadMultParamField;
            }
            set
            {
                this.sDOCmdReadMultParamField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdWriteAllByIndex
        {
            get
            {
                return this.sDOCmdWriteAllByIndexField;
            }
            set
            {
                this.sDOCmdWriteAllByIndexField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdWriteByName
        {
            get
            {
                return this.sDOCmdWriteByNameField;
            }
            set
            {
                this.sDOCmdWriteByNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOCmdWriteMultParam
        {
            get
            {
                return this.sDOCmdWriteMultParamField;
            }
            set
            {
                this.sDOCmdWriteMultParamField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "1")]
        public uint SDOMaxConnections
        {
            get
            {
                return this.sDOMaxConnectionsField;
            }
            set
            {
                this.sDOMaxConnectionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(uint), "1")]
        public uint SDOMaxParallelConnections
        {
            get
            {
                return this.sDOMaxParallelConnectionsField;
            }
            set
            {
                this.sDOMaxParallelConnectionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(ushort), "5")]
        public ushort SDOSeqLayerTxHistorySize
        {
            get
            {
                return this.sDOSeqLayerTxHistorySizeField;
            }
            set
            {
                this.sDOSeqLayerTxHistorySizeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SDOServer
        {
            get
            {
                return this.sDOServerField;
            }
            set
            {
                this.sDOServerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOSupportASnd
        {
            get
            {
                return this.sDOSupportASndField;
            }
            set
            {
                this.sDOSupportASndField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOSupportPDO
        {
            get
            {
                return this.sDOSupportPDOField;
            }
            set
            {
                this.sDOSupportPDOField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SDOSupportUdpIp
        {
            get
            {
                return this.sDOSupportUdpIpField;
            }
            set
            {
                this.sDOSupportUdpIpField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DLLMultiplePReqPRes
        {
            get
            {
                return this.dLLMultiplePReqPResField;
            }
            set
            {
                this.dLLMultiplePReqPResField = value;
            }
        }
    }
}
