/*
 * Maps the application process part of a device profile: parameter templates, the parameter list
 * and nested parameter groups. Parameters and templates name their data type through a choice
 * element recorded in ItemsChoiceType. Groups refer to parameters by ID strings.
 * EvaluateParametersCondition walks parameterGroupList and each nested parameterGroup in Items1 to
 * collect the groups whose uniqueID and conditionalValue decide access rights.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_ApplicationProcess
    {
        public t_templateList templateList { get; set; }

        /// <summary>
        /// Read from a parameterList wrapper of parameter elements; parameterGroupList is read the
        /// same way from parameterGroup elements.
        /// </summary>
        [XmlArrayItem("parameter", IsNullable = false)]
        public t_parameterListParameter[] parameterList { get; set; }

        [XmlArrayItem("parameterGroup", IsNullable = false)]
        public t_parameterGroup[] parameterGroupList { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_templateList
    {
        [XmlElement("parameterTemplate")]
        public t_parameterTemplate[] parameterTemplate { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_parameterTemplate
    {
        /// <summary>
        /// One type element per template, with the chosen name stored in ItemElementName. The
        /// shared enum also has variableRef, which only the parameter list's Items1 uses.
        /// </summary>
        [XmlElement("BOOL", typeof(object))]
        [XmlElement("BITSTRING", typeof(object))]
        [XmlElement("BYTE", typeof(object))]
        [XmlElement("CHAR", typeof(object))]
        [XmlElement("WORD", typeof(object))]
        [XmlElement("DWORD", typeof(object))]
        [XmlElement("LWORD", typeof(object))]
        [XmlElement("SINT", typeof(object))]
        [XmlElement("INT", typeof(object))]
        [XmlElement("DINT", typeof(object))]
        [XmlElement("LINT", typeof(object))]
        [XmlElement("USINT", typeof(object))]
        [XmlElement("UINT", typeof(object))]
        [XmlElement("UDINT", typeof(object))]
        [XmlElement("ULINT", typeof(object))]
        [XmlElement("REAL", typeof(object))]
        [XmlElement("LREAL", typeof(object))]
        [XmlElement("STRING", typeof(object))]
        [XmlElement("WSTRING", typeof(object))]
        [XmlElement("dataTypeIDRef", typeof(object))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        [XmlIgnore]
        public ItemsChoiceType ItemElementName { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string uniqueID { get; set; }

        /// <summary>
        /// An absent access attribute leaves read. No default is declared to the serializer, so
        /// writing always emits access.
        /// </summary>
        [XmlAttribute]
        public t_parameterTemplateAccess access { get; set; } = t_parameterTemplateAccess.read;
    }

    /// <summary>
    /// Shared choice identifier for templates and parameters. Member names must equal the element
    /// names, including dataTypeIDRef and variableRef.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        BOOL,
        BITSTRING,
        BYTE,
        CHAR,
        WORD,
        DWORD,
        LWORD,
        SINT,
        INT,
        DINT,
        LINT,
        USINT,
        UINT,
        UDINT,
        ULINT,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        dataTypeIDRef,
        variableRef,
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_parameterTemplateAccess
    {
        @const,
        read,
        write,
        readWrite,
        readWriteInput,
        readWriteOutput,
        noAccess,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_parameterListParameter
    {
        /// <summary>
        /// Labels and descriptions are mixed in one array in document order; readers separate them
        /// by type.
        /// </summary>
        [XmlElement("label", typeof(t_DeviceIdentityVendorTextLabel))]
        [XmlElement("description", typeof(t_DeviceIdentityVendorTextDescription))]
        public object[] Items { get; set; }

        /// <summary>
        /// Unlike a template, a parameter keeps an array here, so several type elements may follow
        /// each other.
        /// </summary>
        [XmlElement("BOOL", typeof(object))]
        [XmlElement("BITSTRING", typeof(object))]
        [XmlElement("BYTE", typeof(object))]
        [XmlElement("CHAR", typeof(object))]
        [XmlElement("WORD", typeof(object))]
        [XmlElement("DWORD", typeof(object))]
        [XmlElement("LWORD", typeof(object))]
        [XmlElement("SINT", typeof(object))]
        [XmlElement("INT", typeof(object))]
        [XmlElement("DINT", typeof(object))]
        [XmlElement("LINT", typeof(object))]
        [XmlElement("USINT", typeof(object))]
        [XmlElement("UINT", typeof(object))]
        [XmlElement("UDINT", typeof(object))]
        [XmlElement("ULINT", typeof(object))]
        [XmlElement("REAL", typeof(object))]
        [XmlElement("LREAL", typeof(object))]
        [XmlElement("STRING", typeof(object))]
        [XmlElement("WSTRING", typeof(object))]
        [XmlElement("dataTypeIDRef", typeof(object))]
        [XmlElement("variableRef", typeof(object))]
        [XmlChoiceIdentifier("Items1ElementName")]
        public object[] Items1 { get; set; }

        /// <summary>
        /// Runs parallel to Items1: entry i names the element read into Items1[i]. Both arrays must
        /// keep the same length and order when built by hand.
        /// </summary>
        [XmlIgnore]
        public ItemsChoiceType[] Items1ElementName { get; set; }

        /// <summary>
        /// actualValue and defaultValue are child elements whose content sits in the value
        /// attribute of t_value.
        /// </summary>
        public t_value actualValue { get; set; }

        public t_value defaultValue { get; set; }

        public t_allowedValues allowedValues { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string uniqueID { get; set; }

        [XmlAttribute]
        public t_parameterTemplateAccess access { get; set; } = t_parameterTemplateAccess.read;

        [XmlAttribute(DataType = "IDREF")]
        public string templateIDRef { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_value
    {
        [XmlElement("label", typeof(t_DeviceIdentityVendorTextLabel))]
        [XmlElement("description", typeof(t_DeviceIdentityVendorTextDescription))]
        public object[] Items { get; set; }

        [XmlAttribute]
        public string value { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_allowedValues
    {
        [XmlElement("value")]
        public t_value[] value { get; set; }
    }

    /// <summary>
    /// A group may hold subgroups and parameter references mixed in Items1.
    /// EvaluateParametersCondition recurses only through the parameterGroup entries and skips
    /// parameterRef entries.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_parameterGroup
    {
        [XmlElement("label", typeof(t_DeviceIdentityVendorTextLabel))]
        [XmlElement("description", typeof(t_DeviceIdentityVendorTextDescription))]
        public object[] Items { get; set; }

        [XmlElement("parameterGroup", typeof(t_parameterGroup))]
        [XmlElement("parameterRef", typeof(t_parameterGroupParameterRef))]
        public object[] Items1 { get; set; }

        [XmlAttribute(DataType = "ID")]
        public string uniqueID { get; set; }

        /// <summary>
        /// Plain bools: an absent attribute reads as false.
        /// </summary>
        [XmlAttribute]
        public bool configParameter { get; set; }

        [XmlAttribute]
        public bool groupLevelVisible { get; set; }

        /// <summary>
        /// Kept as an unresolved ID string, like every IDREF here.
        /// </summary>
        [XmlAttribute(DataType = "IDREF")]
        public string conditionalUniqueIDRef { get; set; }

        /// <summary>
        /// EvaluateParametersCondition finds a group by uniqueID and compares this value, ignoring
        /// case, with the current value of the condition parameter. On a mismatch, the group's
        /// parameters are forced to Read.
        /// </summary>
        [XmlAttribute]
        public string conditionalValue { get; set; }

        /// <summary>
        /// Kept as text because nonNegativeInteger allows values beyond int; an absent attribute
        /// reads as "0".
        /// </summary>
        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string bitOffset { get; set; } = "0";
    }

    /// <summary>
    /// Points at a parameter by uniqueIDRef; bitOffset defaults to "0" like the group's.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_parameterGroupParameterRef
    {
        [XmlAttribute(DataType = "IDREF")]
        public string uniqueIDRef { get; set; }

        [XmlAttribute]
        public bool visible { get; set; }

        [XmlAttribute]
        public bool locked { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string bitOffset { get; set; } = "0";

        [XmlAttribute]
        public string actualValue { get; set; }
    }
}
