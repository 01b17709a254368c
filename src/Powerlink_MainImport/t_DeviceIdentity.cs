/*
 * Maps the device identity block: vendor and product names, vendor ID, product text, order numbers
 * and versions. Most leaves hold only the element text in Value. Label and description entries
 * also carry a lang attribute.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentity
    {
        public t_DeviceIdentityVendorName vendorName { get; set; }

        public t_vendorID vendorID { get; set; }

        public t_DeviceIdentityProductName productName { get; set; }

        public t_DeviceIdentityProductText productText { get; set; }

        /// <summary>
        /// Repeated orderNumber elements are read directly into the array, and version elements
        /// below are read the same way.
        /// </summary>
        [XmlElement("orderNumber")]
        public t_DeviceIdentityOrderNumber[] orderNumber { get; set; }

        [XmlElement("version")]
        public t_version[] version { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityVendorName
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// The vendor ID is kept as text and is not parsed as a number.
    /// </summary>
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_vendorID
    {
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityProductName
    {
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityOrderNumber
    {
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityProductText
    {
        /// <summary>
        /// Labels and descriptions share one array in document order; readers tell them apart by
        /// class.
        /// </summary>
        [XmlElement("label", typeof(t_DeviceIdentityVendorTextLabel))]
        [XmlElement("description", typeof(t_DeviceIdentityVendorTextDescription))]
        public object[] Items { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityVendorTextLabel
    {
        /// <summary>
        /// The language data type is read into a plain string.
        /// </summary>
        [XmlAttribute(DataType = "language")]
        public string lang { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public class t_DeviceIdentityVendorTextDescription
    {
        [XmlAttribute(DataType = "language")]
        public string lang { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class t_version
    {
        /// <summary>
        /// There is no Specified flag, so an absent versionType reads as SW, the first member.
        /// </summary>
        [XmlAttribute]
        public t_versionVersionType versionType { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    public enum t_versionVersionType
    {
        SW,
        FW,
        HW,
    }
}
