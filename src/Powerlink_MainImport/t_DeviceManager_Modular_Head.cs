/*
 * Maps the modular-head parts of a POWERLINK device description onto classes that
 * System.Xml.Serialization reads and writes in the ethernet-powerlink.org namespace. The
 * device-manager side lists head interfaces, each with an ID, its files and its slot rules. The
 * application-layer side holds data types, extended objects with their sub-objects, and
 * per-interface index ranges that name an interface by IDREF. Values reach the properties only
 * through their setters during deserialization and leave only through their getters during
 * serialization; no type has logic or shared state. A missing attribute leaves either the property
 * initializer's value or the zero value of the property type.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceManager_Modular_Head
    {
        public t_DeviceManager_Modular_HeadModuleManagement moduleManagement { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceManager_Modular_HeadModuleManagement
    {
        /// <summary>
        /// XmlArrayItem gives a wrapper element named interfaceList with one interface element per
        /// entry. An absent wrapper leaves the property null, and an empty wrapper gives an empty
        /// array, so readers must handle both.
        /// </summary>
        [XmlArrayItem("interface", IsNullable = false)]
        public t_interfaceListInterface[] interfaceList { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_interfaceListInterface
    {
        [XmlArrayItem("file", IsNullable = false)]
        public @file[] fileList { get; set; }

        /// <summary>
        /// Held as plain text; the serializer builds no lookup from this ID, so any matching
        /// against an IDREF has to be done by the caller.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string uniqueID { get; set; }

        [XmlAttribute]
        public string type { get; set; }

        /// <summary>
        /// Kept as text rather than a number, so callers that need the module count must parse it
        /// themselves.
        /// </summary>
        [XmlAttribute(DataType = "positiveInteger")]
        public string maxModules { get; set; }

        /// <summary>
        /// Without a Specified flag or a default attribute, a missing unusedSlots reads as false
        /// and is always written back, even when false.
        /// </summary>
        [XmlAttribute]
        public bool unusedSlots { get; set; }

        /// <summary>
        /// A missing attribute leaves default(t_moduleAddressingHead), which is manual, because
        /// there is no flag recording whether the attribute was present.
        /// </summary>
        [XmlAttribute]
        public t_moduleAddressingHead moduleAddressing { get; set; }

        /// <summary>
        /// The initializer runs when the serializer constructs the object, so a missing
        /// multipleModules reads as true rather than false.
        /// </summary>
        [XmlAttribute]
        public bool multipleModules { get; set; } = true;
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_moduleAddressingHead
    {
        /// <summary>
        /// The serializer reads and writes the member names themselves as attribute text, so
        /// renaming a member changes the accepted XML.
        /// </summary>
        manual,
        position,
    }

    /// <summary>
    /// The @ prefix lets the class be called file. XmlRoot also lets a file element be read as a
    /// document of its own, and fileList's item name "file" matches it.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    [XmlRoot(Namespace = "http://www.ethernet-powerlink.org", IsNullable = false)]
    public class @file
    {
        [XmlAttribute(DataType = "anyURI")]
        public string URI { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers_Modular_Head
    {
        /// <summary>
        /// The items are wrapped in a DataTypeList element, one defType element per entry.
        /// </summary>
        [XmlArrayItem("defType", IsNullable = false)]
        public t_DataTypes[] DataTypeList { get; set; }

        public t_ApplicationLayers_Modular_HeadObjectList ObjectList { get; set; }

        public t_ApplicationLayers_Modular_HeadModuleManagement moduleManagement { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers_Modular_HeadObjectList
    {
        /// <summary>
        /// XmlElement on an array means that repeated Object elements sit directly under ObjectList
        /// with no wrapper, unlike the XmlArrayItem lists in these types.
        /// </summary>
        [XmlElement("Object")]
        public t_Object_Extension_Head[] Object { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers_Modular_HeadModuleManagement
    {
        [XmlArrayItem("interface", IsNullable = false)]
        public interfaceListInterface[] interfaceList { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class interfaceListInterface
    {
        [XmlArrayItem("range", IsNullable = false)]
        public range[] rangeList { get; set; }

        /// <summary>
        /// An IDREF string that is not resolved to an object here; in XML Schema terms it must
        /// equal some ID attribute in the same document.
        /// </summary>
        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    [XmlRoot(Namespace = "http://www.ethernet-powerlink.org", IsNullable = false)]
    public class range
    {
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// hexBinary text becomes one byte per two hex digits in written order, for example "1A00"
        /// gives {0x1A, 0x00}. An odd digit count makes deserialization fail.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] baseIndex { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] maxIndex { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] maxSubIndex { get; set; }

        /// <summary>
        /// A missing sortMode reads as index and a missing sortNumber reads as continuous, the zero
        /// values of their enums, and both are always written back.
        /// </summary>
        [XmlAttribute]
        public rangeSortMode sortMode { get; set; }

        [XmlAttribute]
        public rangeSortNumber sortNumber { get; set; }

        /// <summary>
        /// The initializer makes a missing sortStep read as "1"; the value is kept as text like
        /// maxModules.
        /// </summary>
        [XmlAttribute(DataType = "positiveInteger")]
        public string sortStep { get; set; } = "1";

        [XmlAttribute]
        public t_ObjectPDOMapping PDOmapping { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public enum rangeSortMode
    {
        index,
        subindex,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public enum rangeSortNumber
    {
        continuous,
        address,
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_Object_Extension_Head
    {
        [XmlElement("SubObject")]
        public t_Object_Extension_HeadSubObject[] SubObject { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] index { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// Parsed as decimal text into a byte, so a value outside 0–255 makes deserialization fail.
        /// With no Specified flag, it is always written.
        /// </summary>
        [XmlAttribute]
        public byte objectType { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] dataType { get; set; }

        /// <summary>
        /// The limits and values stay raw text; nothing here converts them or checks them against
        /// dataType.
        /// </summary>
        [XmlAttribute]
        public string lowLimit { get; set; }

        [XmlAttribute]
        public string highLimit { get; set; }

        [XmlAttribute]
        public t_ObjectAccessType accessType { get; set; }

        /// <summary>
        /// XmlSerializer's presence flag for accessType. It is set true when the attribute is read,
        /// and accessType is written only while it is true, so code that assigns accessType must
        /// also set this flag.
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

        /// <summary>
        /// Same presence pattern as accessTypeSpecified: PDOmapping is written only while this flag
        /// is true.
        /// </summary>
        [XmlIgnore]
        public bool PDOmappingSpecified { get; set; }

        [XmlAttribute(DataType = "hexBinary")]
        public byte[] objFlags { get; set; }

        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }

        /// <summary>
        /// subNumber is optional through subNumberSpecified. A missing attribute leaves 0 with the
        /// flag false, so 0 is told apart from absence only by the flag.
        /// </summary>
        [XmlAttribute]
        public byte subNumber { get; set; }

        [XmlIgnore]
        public bool subNumberSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_Object_Extension_HeadSubObject
    {
        /// <summary>
        /// Same hexBinary decoding as index, for example "01" gives {0x01}.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] subIndex { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// Unlike accessType and PDOmapping here, objectType has no presence flag, so a missing
        /// attribute reads as 0 and is written back as 0.
        /// </summary>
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
}
