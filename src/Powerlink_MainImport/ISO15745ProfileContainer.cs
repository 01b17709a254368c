/*
 * Maps the top of an XML device description onto classes for XmlSerializer. A container holds
 * profiles, and each profile has one body whose concrete class is chosen at read time from the
 * derived types listed on the abstract body. Device bodies carry identity and application process
 * data. Communication network bodies carry application layers and network management in one mixed
 * array. The modular head and child variants differ from the plain ones only in which classes
 * their elements map to.
 */
namespace Powerlink_MainImport
{
    using System.Xml.Serialization;

    /// <summary>
    /// Marked as root, so XmlSerializer can read a whole document into this class when the outer
    /// element is in this namespace.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.ethernet-powerlink.org")]
    [XmlRoot(Namespace = "http://www.ethernet-powerlink.org", IsNullable = false)]
    public class ISO15745ProfileContainer
    {
        /// <summary>
        /// There is no wrapper element: each ISO15745Profile child is read straight into this
        /// array, in document order.
        /// </summary>
        [XmlElement("ISO15745Profile")]
        public ISO15745Profile[] ISO15745Profile { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ISO15745Profile
    {
        public ProfileBody_DataType ProfileBody { get; set; }
    }

    /// <summary>
    /// These attributes tell XmlSerializer which derived classes a body element's xsi:type may
    /// name; the abstract base itself is never created.
    /// </summary>
    [XmlInclude(typeof(ProfileBody_Device_Powerlink))]
    [XmlInclude(typeof(ProfileBody_Device_Powerlink_Modular_Head))]
    [XmlInclude(typeof(ProfileBody_Device_Powerlink_Modular_Child))]
    [XmlInclude(typeof(ProfileBody_CommunicationNetwork_Powerlink))]
    [XmlInclude(typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Head))]
    [XmlInclude(typeof(ProfileBody_CommunicationNetwork_Powerlink_Modular_Child))]
    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public abstract class ProfileBody_DataType
    {
        [XmlAttribute]
        public string fileName { get; set; }

        [XmlAttribute]
        public string fileVersion { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_Device_Powerlink : ProfileBody_DataType
    {
        public t_DeviceIdentity DeviceIdentity { get; set; }

        [XmlElement("ApplicationProcess")]
        public t_ApplicationProcess[] ApplicationProcess { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_Device_Powerlink_Modular_Head : ProfileBody_DataType
    {
        public t_DeviceIdentity DeviceIdentity { get; set; }

        public t_DeviceManager_Modular_Head DeviceManager { get; set; }

        [XmlElement("ApplicationProcess")]
        public t_ApplicationProcess[] ApplicationProcess { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_Device_Powerlink_Modular_Child : ProfileBody_DataType
    {
        public t_DeviceIdentity DeviceIdentity { get; set; }

        public t_DeviceManager_Modular_Child DeviceManager { get; set; }

        [XmlElement("ApplicationProcess")]
        public t_ApplicationProcess[] ApplicationProcess { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_CommunicationNetwork_Powerlink : ProfileBody_DataType
    {
        /// <summary>
        /// Both element kinds land in this one array in document order, so readers must test the
        /// type of each entry. The Modular_Head body reads ApplicationLayers into a different
        /// class, and the Modular_Child body accepts only ApplicationLayers.
        /// </summary>
        [XmlElement("ApplicationLayers", typeof(t_ApplicationLayers))]
        [XmlElement("NetworkManagement", typeof(t_NetworkManagement))]
        public object[] Items { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_CommunicationNetwork_Powerlink_Modular_Head : ProfileBody_DataType
    {
        [XmlElement("ApplicationLayers", typeof(t_ApplicationLayers_Modular_Head))]
        [XmlElement("NetworkManagement", typeof(t_NetworkManagement))]
        public object[] Items { get; set; }
    }

    [XmlType(Namespace = "http://www.ethernet-powerlink.org")]
    public class ProfileBody_CommunicationNetwork_Powerlink_Modular_Child : ProfileBody_DataType
    {
        [XmlElement("ApplicationLayers", typeof(t_ApplicationLayers_Extension))]
        public object[] Items { get; set; }
    }
}
