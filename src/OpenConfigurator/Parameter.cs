/*
 * Holds one device parameter's builder string references, default value, type name, unique ID and
 * access rights, and turns its group relation into XML. SetChannelType maps a PDO mapping kind to
 * an input, output or no channel. SetOfflineAccess reads that channel type, so for mapped
 * parameters it must run after SetChannelType to give them read-write access. GetCustomItems then
 * writes the unique ID, group IDs and offline access into a "Relation" element and returns it as a
 * DOM XmlElement.
 */
using System;
using Powerlink_MainImport;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using System.Xml;
using System.Xml.Linq;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    class Parameter
    {
        /// <summary>
        /// Stays null until Type is assigned.
        /// </summary>
        string _stType = null;
        IBuilderStringRef _parameterName;
        IBuilderStringRef _parameterDesc;

        /// <summary>
        /// Written by SetChannelType and read by SetOfflineAccess to decide whether lock and
        /// template access apply.
        /// </summary>
        internal ChannelType ChannelType
        {
            get { return _channelType; }
            set { _channelType = value; }
        }


        /// <summary>
        /// Stays 0 when the constructor without an id is used.
        /// </summary>
        int _nParameterId = 0;
        IBuilderValueType _defaultValue;
        string _stUniqueID = null;
        /// <summary>
        /// Both rights start as the enum's zero value until SetOfflineAccess or the setters assign
        /// them.
        /// </summary>
        AccessRight _offlineAccess = default(AccessRight);
        AccessRight _onlineAccess = default(AccessRight);
        /// <summary>
        /// Stays None until SetChannelType sees a TPDO or RPDO mapping.
        /// </summary>
        ChannelType _channelType = ChannelType.None;

        #region constructor

        /// <summary>
        /// Leaves ParameterId at 0 and Type and UniqueID null.
        /// </summary>
        internal Parameter(IBuilderStringRef parameterName, IBuilderStringRef parameterDesc,
            IBuilderValueType defaultValue)
        {
            _parameterName = parameterName;
            _parameterDesc = parameterDesc;
            _defaultValue = defaultValue;
        }

        internal Parameter(int nParameterId, IBuilderStringRef parameterName, IBuilderStringRef parameterDesc,
            IBuilderValueType defaultValue)
        {
            _nParameterId = nParameterId;
            _parameterName = parameterName;
            _parameterDesc = parameterDesc;
            _defaultValue = defaultValue;
        }
        #endregion

        #region Properties
        internal IBuilderStringRef Name
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        internal IBuilderStringRef Description
        {
            get { return _parameterDesc; }
            set { _parameterDesc = value; }
        }

        internal int ParameterId
        {
            get { return _nParameterId; }
            set { _nParameterId = value; }
        }
        
        internal IBuilderValueType DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
        internal string Type
        {
            get { return _stType; }
            set { _stType = value; }
        }
        internal AccessRight OfflineAccess
        {
            get { return _offlineAccess; }
            set { _offlineAccess = value; }
        }
        internal AccessRight OnlineAccess
        {
            get { return _onlineAccess; }
            set { _onlineAccess = value; }
        }
        public string UniqueID
        {
            get { return _stUniqueID; }
            set { _stUniqueID = value; }
        }
        #endregion

        internal void SetOfflineAccess(bool bLocked, t_parameterTemplateAccess parameterAccess)
        {
            // Mapped channels ignore both bLocked and the template access, so an Output parameter
            // that is locked with noAccess still gets ReadWrite offline and online.
            if (ChannelType == ChannelType.Input || ChannelType == ChannelType.Output)
            {
                _offlineAccess = AccessRight.ReadWrite;      // always readwrite to map
                _onlineAccess = AccessRight.ReadWrite;
                return;
            }

            // The lock wins over the template access; only offline access changes here, and online
            // access keeps whatever it held before.
            if (bLocked)
            {
                _offlineAccess = AccessRight.Read;
                return;
            }

            // Write-only and the input or output read-write variants all widen to ReadWrite, const
            // counts as Read, and noAccess or any unlisted value falls to None.
            switch (parameterAccess)
            {
                case t_parameterTemplateAccess.write:
                case t_parameterTemplateAccess.readWrite:
                case t_parameterTemplateAccess.readWriteInput:
                case t_parameterTemplateAccess.readWriteOutput:
                    _offlineAccess = AccessRight.ReadWrite;
                    break;
                case t_parameterTemplateAccess.@const:
                case t_parameterTemplateAccess.read:
                    _offlineAccess = AccessRight.Read;
                    break;
                case t_parameterTemplateAccess.noAccess:
                default:
                    _offlineAccess = AccessRight.None;
                    break;

            }

        }
        /// <summary>
        /// Children are added in a fixed order: parameter ID, group ID, optional conditional group
        /// ID, access rights. XElement.Value throws on null, so UniqueID and stGroupUniqueID must
        /// be set before this is called.
        /// </summary>
        internal XmlElement GetCustomItems(string stGroupUniqueID, string stGroupConditionalIDRef)
        {
            XElement relation = new XElement("Relation");

            XElement parameterUniqueID = new XElement("Parameter_uniqueID");
            parameterUniqueID.Value = UniqueID;
            relation.Add(parameterUniqueID);

            XElement parameterGroupUniqueID = new XElement("ParameterGroup_uniqueID");
            parameterGroupUniqueID.Value = stGroupUniqueID;

            relation.Add(parameterGroupUniqueID);

            // Only null omits the element; an empty string still yields an empty
            // ParameterGroup_conditionalUniqueIDRef.
            if (stGroupConditionalIDRef != null)
            {
                XElement parameterGroupConditionalUniqueIDRef = new XElement("ParameterGroup_conditionalUniqueIDRef");
                parameterGroupConditionalUniqueIDRef.Value = stGroupConditionalIDRef;
                relation.Add(parameterGroupConditionalUniqueIDRef);
            }
            XElement accessRights = new XElement("AccessRights");
            // The enum member name is written as text, for example "ReadWrite".
            accessRights.Value = OfflineAccess.ToString();
            relation.Add(accessRights);

            // Loading the LINQ element into a new XmlDocument converts it to a DOM element; that
            // element belongs to this document, so inserting it elsewhere needs ImportNode.
            XmlDocument doc = new XmlDocument();
            doc.Load(relation.CreateReader());

            return doc.DocumentElement;
        }
        /// <summary>
        /// Each call overwrites ChannelType: TPDO becomes Input, RPDO becomes Output, and any other
        /// mapping resets it to None.
        /// </summary>
        internal void SetChannelType(t_ObjectPDOMapping pDOmapping)
        {
            switch (pDOmapping)
            {
                case t_ObjectPDOMapping.TPDO:
                    ChannelType = ChannelType.Input;
                    break;

                case t_ObjectPDOMapping.RPDO:
                    ChannelType = ChannelType.Output;
                    break;

                default:
                    ChannelType = ChannelType.None;
                    break;
            }
        }
    }
}
