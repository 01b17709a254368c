/*
 * Describes the application layers of a communication profile: data type definitions, the object
 * dictionary and dynamic channels. Objects and sub-objects keep numeric attributes such as index
 * and dataType as raw bytes decoded from hex text. Their optional enum attributes come with
 * Specified flags that record whether the attribute was present. Each data type definition is a
 * choice element whose name is recorded in a parallel enum.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers
    {
        /// <summary>
        /// Read from a DataTypeList wrapper that holds defType elements; IsNullable false means an
        /// entry is never written as nil.
        /// </summary>
        [XmlArrayItem("defType", IsNullable = false)]
        public t_DataTypes[] DataTypeList { get; set; }

        public t_ApplicationLayersObjectList ObjectList { get; set; }

        /// <summary>
        /// Likewise read from a dynamicChannels wrapper whose children are dynamicChannel elements.
        /// </summary>
        [XmlArrayItem("dynamicChannel", IsNullable = false)]
        public t_dynamicChannel[] dynamicChannels { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayersObjectList
    {
        [XmlElement("Object")]
        public t_Object[] Object { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DataTypes
    {
        /// <summary>
        /// Exactly one of these elements is read per defType. All of them map to object, so the
        /// element name stored in ItemElementName is the only way to tell them apart.
        /// </summary>
        [XmlElement("Boolean", typeof(object))]
        [XmlElement("Integer8", typeof(object))]
        [XmlElement("Integer16", typeof(object))]
        [XmlElement("Integer32", typeof(object))]
        [XmlElement("Integer24", typeof(object))]
        [XmlElement("Integer40", typeof(object))]
        [XmlElement("Integer48", typeof(object))]
        [XmlElement("Integer56", typeof(object))]
        [XmlElement("Integer64", typeof(object))]
        [XmlElement("Unsigned8", typeof(object))]
        [XmlElement("Unsigned16", typeof(object))]
        [XmlElement("Unsigned32", typeof(object))]
        [XmlElement("Unsigned24", typeof(object))]
        [XmlElement("Unsigned40", typeof(object))]
        [XmlElement("Unsigned48", typeof(object))]
        [XmlElement("Unsigned56", typeof(object))]
        [XmlElement("Unsigned64", typeof(object))]
        [XmlElement("Real32", typeof(object))]
        [XmlElement("Real64", typeof(object))]
        [XmlElement("Visible_String", typeof(object))]
        [XmlElement("Octet_String", typeof(object))]
        [XmlElement("Unicode_String", typeof(object))]
        [XmlElement("Time_of_Day", typeof(object))]
        [XmlElement("Time_Diff", typeof(object))]
        [XmlElement("Domain", typeof(object))]
        [XmlElement("MAC_ADDRESS", typeof(object))]
        [XmlElement("IP_ADDRESS", typeof(object))]
        [XmlElement("NETTIME", typeof(object))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        /// <summary>
        /// The serializer sets this from the element name, which must match a member name of
        /// ItemChoiceType. When writing, it selects the element name that Item is written under.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        /// <summary>
        /// hexBinary turns each pair of hex digits into one byte, so an attribute of "0007" reads
        /// as the two bytes 0x00 and 0x07.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] dataType { get; set; }
    }

    /// <summary>
    /// Excluded from the schema; it serves only as the choice identifier for t_DataTypes.Item. Each
    /// element listed on Item needs a member of exactly the same name here.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        Boolean,
        Integer8,
        Integer16,
        Integer32,
        Integer24,
        Integer40,
        Integer48,
        Integer56,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned24,
        Unsigned40,
        Unsigned48,
        Unsigned56,
        Unsigned64,
        Real32,
        Real64,
        Visible_String,
        Octet_String,
        Unicode_String,
        Time_of_Day,
        Time_Diff,
        Domain,
        MAC_ADDRESS,
        IP_ADDRESS,
        NETTIME,
    }

    /// <summary>
    /// One dictionary entry. SubObject elements are read directly into the array, and index,
    /// dataType and objFlags are raw bytes taken from hex text.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_Object
    {
        [XmlElement("SubObject")]
        public t_ObjectSubObject[] SubObject { get; set; }

        /// <summary>
        /// For example, an index of "1018" becomes the bytes 0x10 and 0x18, in the order written.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] index { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// A plain byte: an absent attribute leaves 0, and a value outside 0 to 255 cannot be read.
        /// </summary>
        [XmlAttribute]
        public byte objectType { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] dataType { get; set; }

        /// <summary>
        /// Limits and values stay as text; their meaning depends on dataType and they are not
        /// parsed here.
        /// </summary>
        [XmlAttribute]
        public string lowLimit { get; set; }

        [XmlAttribute]
        public string highLimit { get; set; }

        [XmlAttribute]
        public t_ObjectAccessType accessType { get; set; }

        /// <summary>
        /// XmlSerializer sets this to true only when accessType is present in the XML, and it
        /// writes accessType only while this is true. Without the flag, a missing attribute would
        /// look the same as ro.
        /// </summary>
        [XmlIgnore]
        public bool accessTypeSpecified { get; set; }

        [XmlAttribute]
        public string defaultValue { get; set; }

        [XmlAttribute]
        public string actualValue { get; set; }

        [XmlAttribute]
        public string denotation { get; set; }

        [XmlAttribute]
        public t_ObjectPDOMapping PDOmapping { get; set; }

        [XmlIgnore]
        public bool PDOmappingSpecified { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] objFlags { get; set; }

        /// <summary>
        /// IDREF is kept as a plain string; the serializer does not resolve it to the element it
        /// names.
        /// </summary>
        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }

        /// <summary>
        /// Paired with subNumberSpecified under the same presence rule as accessType.
        /// </summary>
        [XmlAttribute]
        public byte subNumber { get; set; }

        [XmlIgnore]
        public bool subNumberSpecified { get; set; }
    }

    /// <summary>
    /// Mirrors t_Object without the reference and sub-number attributes; subIndex is hex-decoded
    /// like index.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ObjectSubObject
    {
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] subIndex { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public byte objectType { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] dataType { get; set; }

        [XmlAttribute]
        public string lowLimit { get; set; }

        [XmlAttribute]
        public string highLimit { get; set; }

        [XmlAttribute]
        public t_ObjectAccessType accessType { get; set; }

        [XmlIgnore]
        public bool accessTypeSpecified { get; set; }

        [XmlAttribute]
        public string defaultValue { get; set; }

        [XmlAttribute]
        public string actualValue { get; set; }

        [XmlAttribute]
        public string denotation { get; set; }

        [XmlAttribute]
        public t_ObjectPDOMapping PDOmapping { get; set; }

        [XmlIgnore]
        public bool PDOmappingSpecified { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] objFlags { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_ObjectAccessType
    {
        ro,
        wo,
        rw,
        @const,
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_ObjectPDOMapping
    {
        no,
        @default,
        optional,
        TPDO,
        RPDO,
    }

    /// <summary>
    /// One range of dynamic channels. startIndex and endIndex are hex-decoded bytes, and maxNumber
    /// is an unsigned count. There is no Specified flag, so a missing accessType reads as readOnly.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_dynamicChannel
    {
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] dataType { get; set; }

        [XmlAttribute]
        public t_dynamicChannelAccessType accessType { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] startIndex { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] endIndex { get; set; }

        [XmlAttribute]
        public uint maxNumber { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_dynamicChannelAccessType
    {
        readOnly,
        writeOnly,
        readWriteOutput,
        readWriteInput,
    }
}
