/*
 * Maps how a modular child attaches to its head: the module interface with its files, accepted
 * module types and addressing limits. It also maps the extension form of the object dictionary
 * that child communication profiles carry. Address and position limits stay as text, and defaults
 * apply when those attributes are missing.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceManager_Modular_Child
    {
        public t_DeviceManager_Modular_ChildModuleManagement moduleManagement { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceManager_Modular_ChildModuleManagement
    {
        /// <summary>
        /// A single moduleInterface element, not an array; if absent, this stays null.
        /// </summary>
        [XmlElement("moduleInterface")]
        public t_moduleInterface Item { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_moduleInterface
    {
        /// <summary>
        /// Read from a fileList wrapper of file elements; moduleTypeList below is read the same way
        /// from moduleType elements.
        /// </summary>
        [XmlArrayItem("file", IsNullable = false)]
        public @file[] fileList { get; set; }

        [XmlArrayItem("moduleType", IsNullable = false)]
        public moduleType[] moduleTypeList { get; set; }

        [XmlAttribute]
        public string childID { get; set; }

        [XmlAttribute]
        public string type { get; set; }

        /// <summary>
        /// There is no Specified flag, so an absent moduleAddressing reads as manual.
        /// </summary>
        [XmlAttribute]
        public t_moduleAddressingChild moduleAddressing { get; set; }

        /// <summary>
        /// Limits are nonNegativeInteger text. Absent minAddress and minPosition read as "1" and
        /// maxCount as "0", while maxAddress and maxPosition stay null.
        /// </summary>
        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string minAddress { get; set; } = "1";

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string maxAddress { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string minPosition { get; set; } = "1";

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string maxPosition { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string maxCount { get; set; } = "0";
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_moduleAddressingChild
    {
        manual,
        position,
        next,
    }

    /// <summary>
    /// Also marked as root, so one moduleType element can be read as a document on its own.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    [XmlRoot(Namespace = "http://www.ethernet-powerlink.org", IsNullable = false)]
    public class moduleType
    {
        [XmlAttribute]
        public string type { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers_Extension
    {
        /// <summary>
        /// Holds only an object list; unlike t_ApplicationLayers, it has no data type list or
        /// dynamic channels.
        /// </summary>
        public t_ApplicationLayers_ExtensionObjectList ObjectList { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationLayers_ExtensionObjectList
    {
        [XmlElement("Object")]
        public t_Object_Extension[] Object { get; set; }
    }

    /// <summary>
    /// Extension objects have no Specified flags. An absent accessType reads as ro, PDOmapping as
    /// no, and objectType as 0. rangeSelector is an ID reference kept as text.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_Object_Extension
    {
        [XmlElement("SubObject")]
        public t_Object_ExtensionSubObject[] SubObject { get; set; }

        /// <summary>
        /// Hex-decoded like t_Object.index: "2000" becomes the bytes 0x20 and 0x00.
        /// </summary>
        [XmlAttribute(DataType = "hexBinary")]
        public byte[] index { get; set; }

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

        [XmlAttribute]
        public string defaultValue { get; set; }

        [XmlAttribute]
        public string actualValue { get; set; }

        [XmlAttribute]
        public t_ObjectPDOMapping PDOmapping { get; set; }

        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }

        [XmlAttribute(DataType = "IDREF")]
        public string rangeSelector { get; set; }
    }

    /// <summary>
    /// Sub-objects follow the same rules, with subIndex hex-decoded and missing enums left at their
    /// first member.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_Object_ExtensionSubObject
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

        [XmlAttribute]
        public string defaultValue { get; set; }

        [XmlAttribute]
        public string actualValue { get; set; }

        [XmlAttribute]
        public t_ObjectPDOMapping PDOmapping { get; set; }

        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }
    }
}
