/*
 * Holds the MN and CN feature attributes of a POWERLINK device description for XmlSerializer, plus
 * three element types that carry no data. No property has a Specified flag, so a missing attribute
 * keeps its initializer or zero value, and serialization writes every attribute.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_MNFeatures
    {
        [XmlAttribute]
        public bool DLLErrMNMultipleMN { get; set; }

        /// <summary>
        /// The initializer makes a missing attribute read as true, unlike the neighbouring bools,
        /// which fall back to false.
        /// </summary>
        [XmlAttribute]
        public bool DLLMNFeatureMultiplex { get; set; } = true;

        [XmlAttribute]
        public bool DLLMNPResChaining { get; set; }

        [XmlAttribute]
        public bool DLLMNFeaturePResTx { get; set; } = true;

        /// <summary>
        /// uint attributes take unsigned decimal text; a minus sign or a value above 4294967295
        /// makes deserialization fail.
        /// </summary>
        [XmlAttribute]
        public uint NMTMNASnd2SoC { get; set; }

        [XmlAttribute]
        public bool NMTMNBasicEthernet { get; set; }

        /// <summary>
        /// Byte range 0–255; larger text makes deserialization fail.
        /// </summary>
        [XmlAttribute]
        public byte NMTMNMultiplCycMax { get; set; }

        [XmlAttribute]
        public uint NMTMNPRes2PReq { get; set; }

        [XmlAttribute]
        public uint NMTMNPRes2PRes { get; set; }

        [XmlAttribute]
        public uint NMTMNPResRx2SoA { get; set; }

        [XmlAttribute]
        public uint NMTMNPResTx2SoA { get; set; }

        [XmlAttribute]
        public uint NMTMNSoA2ASndTx { get; set; }

        [XmlAttribute]
        public uint NMTMNSoC2PReq { get; set; }

        [XmlAttribute]
        public bool NMTNetTime { get; set; }

        [XmlAttribute]
        public bool NMTNetTimeIsRealTime { get; set; }

        [XmlAttribute]
        public bool NMTRelativeTime { get; set; }

        [XmlAttribute]
        public bool NMTSimpleBoot { get; set; }

        /// <summary>
        /// A missing attribute reads as 256. The ushort type limits the value to 0–65535.
        /// </summary>
        [XmlAttribute]
        public ushort PDOTPDOChannels { get; set; } = 256;
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_CNFeatures
    {
        [XmlAttribute]
        public bool DLLCNFeatureMultiplex { get; set; }

        [XmlAttribute]
        public bool DLLCNPResChaining { get; set; }

        [XmlAttribute]
        public uint NMTCNSoC2PReq { get; set; }
    }

    /// <summary>
    /// Empty types: the serializer skips any attributes or children of these elements on reading
    /// and writes back only the bare element.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_deviceCommissioning
    {
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ErrorConstant_DataType
    {
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ErrorBit_DataType
    {
    }
}
