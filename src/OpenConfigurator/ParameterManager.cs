/*
 * Turns the parameter groups of a POWERLINK device description into builder parameters on
 * connectors. CreateChildProfileParameters walks the top-level groups and creates one parent
 * configuration connector on the first group. For visible groups it opens matching sections on
 * that connector and on the caller's child connector. It then hands each group to two recursive
 * walkers, one for configuration parameters and one for PDO mapping parameters of groups the
 * wrapper reports as mappable. CreateHeadParentProfileParameters adds a fixed set of read-only
 * head-interface parameters. The three id counters live on the instance and advance with every
 * generated parameter, so ids depend on call order.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    using System;
    using _3S.CoDeSys.DeviceObject;
    using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
    using _3S.CoDeSys.Utilities;

    #region << Usings >>
    using System.Xml;
    using System.Collections.Generic;
    using Powerlink_MainImport;
    #endregion

    internal class ParameterManager
    {
        #region << fields >>
        /// <summary>
        /// Used by the mapping walker to ask whether a group is mappable and to fetch that group's
        /// subobject.
        /// </summary>
        private ISO15745ProfileContainerWrapper _wrapper;


        /// <summary>
        /// Creates the string refs, value types and enum types. The device below receives the
        /// connectors.
        /// </summary>
        private IBuilder _builder;
        private IBuilderDevice2 _device;
        /// <summary>
        /// Starts at (3 &lt;&lt; 24) + 1 = 0x03000001 and hands out ids to mapping parameters whose
        /// channel type is Input.
        /// </summary>
        private int _nInputParaId = (3 << 24) + 1;
        /// <summary>
        /// Starts at 0x04000001 and hands out ids to every mapping parameter that is not Input.
        /// </summary>
        private int _nOutputParaId = (4 << 24) + 1;
        /// <summary>
        /// Starts at 0x09000001 and hands out ids to configuration parameters. All three counters
        /// only ever increase.
        /// </summary>
        private int _nParameterId = (9 << 24) + 1;

        #endregion

        #region << construktor >>

        internal ParameterManager(ISO15745ProfileContainerWrapper wrapper, IBuilder builder, IBuilderDevice2 device)
        {
            _wrapper = wrapper;
            _builder = builder;
            _device = device;
        }

        #endregion

        #region << interface >>


        /// <summary>
        /// Create the device configurator parameters for child devices
        /// </summary>
        /// <param name="applicationProcess">Instance of container <code>t_ApplicationProcess</code>.</param>
        /// <param name="childConnector">Instance of container <code>IBuilderConnector2</code>.</param>
        /// <exception cref="System.ArgumentNullException">When <code>applicationProcess</code> is <code>null</code>.</exception>
        internal void CreateChildProfileParameters(t_ApplicationProcess applicationProcess, IBuilderConnector2 childConnector)
        {
            if (applicationProcess == null) throw new ArgumentNullException("applicationProcess == null");

            // Created on the first group and then shared by all groups of this call. An empty
            // group list therefore adds no configuration connector at all.
            IBuilderConnector2 configurationConnector = null;


            // Create parameter groups
            foreach (t_parameterGroup parameterGroup in applicationProcess.parameterGroupList)
            {
                // Add the connector for the configuration stuff per child once
                if (configurationConnector == null)
                {
                    // Module type PARENT_CONFIGURATION, connector name "PLK.Configuration", not
                    // explicit, parent role. The host path is -1, which CreateConnector's
                    // parameter doc describes as top level.
                    configurationConnector = CreateConnector(
                        ConstantsPLCommon.PARENT_CONFIGURATION,
                        ConstantsConnectorSection.Configuration_INTERFACE,
                        false,
                        0,
                        ConnectorRole.Parent,
                        -1
                        );
                }

                // Both sections stay null for a group hidden at group level. AddParameter then
                // places that group's parameters directly on the connector.
                IBuilderParameterSection configurationParameterSection = null;
                IBuilderParameterSection mappingParameterSection = null;
                if (parameterGroup.groupLevelVisible)
                {
                    // One string ref labels the section on both connectors, so the configuration
                    // and mapping sections of a group share a label.
                    var stringRef = GetStringRefFromParameterGroup(parameterGroup);
                    configurationParameterSection = configurationConnector.AddParameterSection(
                        stringRef);
                    mappingParameterSection = childConnector.AddParameterSection(
                        stringRef);
                }

                // Both walkers get the whole parameter list because groups hold only references by
                // unique ID. Each walker resolves those references itself.
                CreateGroupConfigurationParameter(
                    parameterGroup,
                    applicationProcess.parameterList,
                    configurationConnector,
                    configurationParameterSection);
                CreateGroupMappingParameter(
                    parameterGroup,
                    applicationProcess.parameterList,
                    childConnector,
                    mappingParameterSection);

            }
        }

        /// <summary>
        /// Adds five read-only parameters that are never downloaded, with ids (8 &lt;&lt; 24) +
        /// 0x2001 through + 0x2005; maxModules gets 0x08002001. Their defaults are copied from the
        /// head interface. Both arguments must be non-null.
        /// </summary>
        internal void CreateHeadParentProfileParameters(t_interfaceListInterface intface, IBuilderConnector2 connector)
        {
            if (intface == null)
            {
                throw new System.ArgumentNullException("intface == null");
            }
            if (connector == null)
            {
                throw new System.ArgumentNullException("connector == null");
            }

            #region << maxModules >>
            // String ref with null language whose identifier and text are the same word. The other
            // head parameters follow the same pattern.
            IBuilderStringRef bsr_name = _builder.AddStringRef(null, "maxModules", "maxModules");
            string type = ConstantsTypesSection.BasetypeValue_DWORD;
            IBuilderValueType bvt = _builder.CreateValueType(type);
            bvt.SetDefaultValue(intface.maxModules);

            IBuilderParameter p = connector.AddParameter((8 << 24) + 0x2001, type, bsr_name, bvt);
            p.SetAttributeOfflineAccess(AccessRight.Read);
            p.SetAttributeDownload(false);
            p.SetAttributeChannel(ChannelType.None);

            #endregion

            #region << unusedSlots >>
            bsr_name = _builder.AddStringRef(null, "unusedSlots", "unusedSlots");
            type = ConstantsTypesSection.BasetypeValue_BOOL;
            bvt = _builder.CreateValueType(type);
            // The default is the text form produced by ToString of the interface value.
            bvt.SetDefaultValue(intface.unusedSlots.ToString());

            p = connector.AddParameter((8 << 24) + 0x2002, type, bsr_name, bvt);
            p.SetAttributeDownload(false);
            p.SetAttributeOfflineAccess(AccessRight.Read);
            p.SetAttributeChannel(ChannelType.None);

            #endregion

            #region << multipleModules >>

            bsr_name = _builder.AddStringRef(null, "multipleModules", "multipleModules");
            type = ConstantsTypesSection.BasetypeValue_BOOL;
            bvt = _builder.CreateValueType(type);
            bvt.SetDefaultValue(intface.multipleModules.ToString());

            p = connector.AddParameter((8 << 24) + 0x2003, type, bsr_name, bvt);
            p.SetAttributeOfflineAccess(AccessRight.Read);
            p.SetAttributeDownload(false);
            p.SetAttributeChannel(ChannelType.None);

            #endregion

            #region << moduleAdressing >>
            // Registers an enum over BYTE with two members, position = 1 and manual = 2. Its name
            // matches the suffix of LocalTypeEnum_MODULEADDRESSING, which the parameter below uses
            // as its type.
            IBuilderEnumType moduleAddressingEnum = _builder.AddEnumType(
                "t_ENUM_moduleAddressing",
                ConstantsTypesSection.BasetypeValue_BYTE);

            // Position
            IBuilderValueType valueTypePosition = _builder.CreateValueType(
                ConstantsTypesSection.BasetypeValue_BYTE);
            valueTypePosition.SetDefaultValue("1");
            IBuilderStringRef bsrPosition = _builder.AddStringRef(
                null,
                "position",
                "position");
            moduleAddressingEnum.AddEnum(
                "position",
                valueTypePosition,
                bsrPosition);

            // Manual
            IBuilderValueType valueTypeManual = _builder.CreateValueType(
                ConstantsTypesSection.BasetypeValue_BYTE);
            valueTypeManual.SetDefaultValue("2");
            // The variable bsrPosition is reused here to hold the manual label.
            bsrPosition = _builder.AddStringRef(null, "manual", "manual");
            moduleAddressingEnum.AddEnum(
                "manual",
                valueTypeManual,
                bsrPosition);

            // moduleAdressing parameter
            bsr_name = _builder.AddStringRef(
                null,
                "moduleAdressing",
                "moduleAdressing");

            // The default is one of the two enum member value types. It is manual (2) when the
            // interface says manual and position (1) for any other addressing value.
            IBuilderParameter p2 = connector.AddParameter((8 << 24) + 0x2004,
                                                    ConstantsTypesSection.LocalTypeEnum_MODULEADDRESSING,
                                                    bsr_name,
                                                    intface.moduleAddressing == t_moduleAddressingHead.manual ? valueTypeManual : valueTypePosition);
            p2.SetAttributeOfflineAccess(AccessRight.Read);
            p2.SetAttributeDownload(false);
            p2.SetAttributeChannel(ChannelType.None);


            #endregion

            #region << filelist >>

            bsr_name = _builder.AddStringRef(
                null,
                "fileList",
                "fileList");

            type = ConstantsTypesSection.BasetypeValue_STRING;
            bvt = _builder.CreateValueType(type);

            // Only the first file entry's URI becomes the default. The list must hold at least one
            // entry, or this indexing throws.
            string uri = intface.fileList[0].URI;

            bvt.SetDefaultValue(uri);


            p = connector.AddParameter((8 << 24) + 0x2005, type, bsr_name, bvt);
            p.SetAttributeDownload(false);
            p.SetAttributeOfflineAccess(AccessRight.Read);
            p.SetAttributeChannel(ChannelType.None);
            #endregion

        }


        #endregion

        #region << private methods >>

        /// <summary>
        /// Create the device configurator mapping parameters per group
        /// </summary>
        /// <param name="parameterGroup">Instance of container <code>t_parameterGroup</code>.</param>
        /// <param name="parameterList">List of all parameters within the device description</param>
        /// <param name="childConnector">Instance of container <code>IBuilderConnector2</code>.</param>
        /// <param name="paramMappingSection">Parameter section to add the parameters to or <code>null</code>.</param>
        private void CreateGroupMappingParameter(t_parameterGroup parameterGroup, t_parameterListParameter[] parameterList, IBuilderConnector2 childConnector,
            IBuilderParameterSection paramMappingSection)
        {
            // Asked once per group by the group's unique ID. Nested groups ask again through the
            // recursion, so a subgroup's answer does not depend on its parent's.
            bool isMappingEnabledViaXdd = _wrapper.IsReferencingGroupMappable(parameterGroup.uniqueID);
            // A group without Items1 yields no mapping parameters.
            if (parameterGroup.Items1 != null)
            {

                foreach (var item in parameterGroup.Items1)
                {
                    // Items1 mixes parameter references and nested groups. Items of any other type
                    // are passed over.
                    if (typeof(t_parameterGroupParameterRef).IsAssignableFrom(item.GetType()))
                    {
                        t_parameterGroupParameterRef parameterRef = item as t_parameterGroupParameterRef;
                        if (parameterRef.visible)
                        {
                            if (isMappingEnabledViaXdd)
                            {
                                // The subobject is looked up by the group's unique ID, not the
                                // reference's, so every reference in the group sees the same PDO
                                // mapping. GenerateMappingParameters throws when it is null.
                                var subObject = _wrapper.GetSubObject(parameterGroup.uniqueID);
                                foreach (var parameter in GenerateMappingParameters(subObject, parameterRef, parameterList))
                                {
                                    IBuilderParameter p = AddParameter(parameter, paramMappingSection, childConnector);
                                    // Each generated parameter gets a custom XML item built from
                                    // the group's ID and its conditional reference.
                                    XmlElement customItem = parameter.GetCustomItems(parameterGroup.uniqueID, parameterGroup.conditionalUniqueIDRef);
                                    p.AddCustomType(customItem);
                                }
                            }
                        }
                    }

                    #region groups

                    else if (typeof(t_parameterGroup).IsAssignableFrom(item.GetType()))
                    {
                        // Starts as null, unlike in the configuration walker, which inherits the
                        // enclosing section. A hidden subgroup's mapping parameters therefore go
                        // straight onto the child connector.
                        IBuilderParameterSection subparamMappingSection = null;
                        if ((item as t_parameterGroup).groupLevelVisible)
                        {
                            IBuilderStringRef stringRef = GetStringRefFromParameterGroup(item as t_parameterGroup);
                            subparamMappingSection = childConnector.
                                AddParameterSection(stringRef);


                        }
                        CreateGroupMappingParameter(item as t_parameterGroup, parameterList, childConnector, subparamMappingSection);
                    }

                    #endregion
                }
            }
        }


        /// <summary>
        /// Puts the parameter into the section when one is given and otherwise directly on the
        /// connector. It then copies access and channel settings from the Parameter and always
        /// switches download off.
        /// </summary>
        private IBuilderParameter AddParameter(Parameter para, IBuilderParameterSection paramMappingSection, IBuilderConnector2 connector)
        {
            IBuilderParameter ip;
            IBuilderValueType valueType = para.DefaultValue;
            if (paramMappingSection != null)
            {
                ip = paramMappingSection.AddParameter(para.ParameterId, para.Type, para.Name, valueType);
            }
            else
            {
                ip = connector.AddParameter(para.ParameterId, para.Type, para.Name, valueType);
            }
            // Without a description, SetDescription is not called at all.
            if (para.Description != null)
            {
                ip.SetDescription(para.Description);
            }
            ip.SetAttributeDownload(false);
            ip.SetAttributeOnlineAccess(para.OnlineAccess);
            ip.SetAttributeOfflineAccess(para.OfflineAccess);
            ip.SetAttributeChannel(para.ChannelType);

            return ip;
        }

        /// <summary>
        /// Create an connector
        /// </summary>
        /// <param name="nModuleType">Instance of container <code>nModuleType</code>.</param>
        /// <param name="stInterfaceBaseName">Instance of container <code>basename of the interface ex. POWERLINK or ETHERNET</code>.</param>
        /// <param name="bExplicit">Instance of container <code>true or false</code>.</param>
        /// <param name="nConnectorId">Instance of container <code>Number of Connector</code>.</param>
        /// <param name="role">Instance of container <code>Parent or Child</code>.</param>
        /// <param name="nHostPath">ModuleId of the parent device or -1 for topLevel</param>
        private IBuilderConnector2 CreateConnector(int nModuleType, string stInterfaceBaseName,
                                                    bool bExplicit, int nConnectorId, ConnectorRole role, int nHostPath)
        {
            // Each connector gets its own variable adapter from the device.
            IBuilderVarAdapter builderVarAdapter = _device.CreateVarAdapter();
            // For example, "PLK" + "." + "Configuration" gives "PLK.Configuration".
            string connectorName = ConstantsConnectorSection.PREFIX_INTERFACE + "." + stInterfaceBaseName;
            IBuilderConnector2 connector =
                _device.AddConnector2(nModuleType, connectorName, builderVarAdapter);
            connector.SetConnectorId(0);
            connector.SetExplicit(bExplicit);
            connector.SetConnectorRole(role);
            connector.SetHostPath(nHostPath);
            // The interface name is a string ref with null language. Its id and text are the bare
            // base name, without the prefix.
            IBuilderStringRef strRef = this._builder.AddStringRef(null, stInterfaceBaseName, stInterfaceBaseName);
            connector.SetInterfaceName(strRef);

            return connector;
        }

        /// <summary>
        /// Recursive walker for configuration parameters. A group whose configParameter flag is
        /// false is skipped along with all its subgroups, even subgroups that set the flag
        /// themselves.
        /// </summary>
        private void CreateGroupConfigurationParameter(t_parameterGroup parameterGroup,
            t_parameterListParameter[] parameterList, IBuilderConnector2 connector,
            IBuilderParameterSection parameterSection)
        {
            if (parameterGroup.configParameter)
            {
                if (parameterGroup.Items1 != null)
                {
                    foreach (var item in parameterGroup.Items1)
                    {
                        if (typeof(t_parameterGroupParameterRef).IsAssignableFrom(item.GetType()))
                        {
                            t_parameterGroupParameterRef parameterRef = item as t_parameterGroupParameterRef;
                            if (parameterRef.visible)
                            {
                                foreach (var parameter in GenerateConfigurationParameter(parameterRef, parameterList))
                                {
                                    IBuilderParameter p = AddParameter(parameter, parameterSection, connector);
                                    XmlElement customItem = parameter.GetCustomItems(
                                        parameterGroup.uniqueID,
                                        parameterGroup.conditionalUniqueIDRef);
                                    p.AddCustomType(
                                        customItem);
                                }
                            }
                        }


                        #region groups

                        else if (typeof(t_parameterGroup).IsAssignableFrom(item.GetType()))
                        {
                            // A hidden subgroup keeps the enclosing section, so its parameters
                            // land where its parent's would. A visible one gets a new section
                            // added on the connector itself, not inside the parent section.
                            IBuilderParameterSection subParameterSection = parameterSection;
                            if ((item as t_parameterGroup).groupLevelVisible)
                            {
                                IBuilderStringRef stringRef = GetStringRefFromParameterGroup(item as t_parameterGroup);
                                subParameterSection = connector.AddParameterSection(stringRef);


                            }
                            CreateGroupConfigurationParameter(item as t_parameterGroup, parameterList, connector,
                                subParameterSection);
                        }

                        #endregion
                    }
                }

            }
        }


        /// <summary>
        /// Generate the device configurator parameters for the group;
        /// Consider multiple instances
        /// </summary>
        /// <param name="subObject">Instance of container <code>t_Object_ExtensionSubObject</code>.</param>
        /// <param name="parRef">The Reference to the parameter</param>
        /// <param name="parameterList">List of all parameters within the device description</param>
        /// <exception cref="System.ArgumentNullException">When <code>subObject</code> or <code>parameterList</code> is <code>null</code>.</exception>
        private Parameter[] GenerateMappingParameters(t_Object_ExtensionSubObject subObject,
            t_parameterGroupParameterRef parRef,
            t_parameterListParameter[] parameterList)
        {
            if (subObject == null)
            {
                throw new System.ArgumentNullException("subObject == null");
            }
            if (parameterList == null)
            {
                throw new System.ArgumentNullException("parameterRef == null");
            }

            LList<Parameter> parameters = new LList<Parameter>();
            // Only subobjects mapped as RPDO or TPDO yield parameters. Any other mapping returns
            // an empty array.
            if (subObject.PDOmapping == t_ObjectPDOMapping.RPDO ||
                subObject.PDOmapping == t_ObjectPDOMapping.TPDO)
            {
                Parameter parameter = null;
                foreach (var par in parameterList)
                {
                    // Every list entry whose unique ID equals the reference becomes a parameter,
                    // so duplicate IDs produce several parameters.
                    if (par.uniqueID.Equals(parRef.uniqueIDRef))
                    { // find the parameter

                        // generate parameter names and descriptions
                        IBuilderStringRef paraName = ParameterHelper.GenerateParameterNames(_builder, par);
                        IBuilderStringRef paraDescription =
                                ParameterHelper.GenerateParameterDescription(_builder, par);

                        // generate parameter type
                        var paraType = ParameterHelper.GenerateType(_builder, par);
                        IBuilderValueType paraValueType = _builder.CreateValueType(paraType);


                        // generate parameter value
                        string value = string.Empty;
                        // The actual value wins over the default value. When neither is present,
                        // the default stays an empty string.
                        if (par.actualValue != null)
                        {
                            value = par.actualValue.value;
                        }
                        else if (par.defaultValue != null)
                        {
                            value = par.defaultValue.value;
                        }
                        
                        paraValueType.SetDefaultValue(value);

                        // generate parameter
                        parameter = new Parameter(paraName, paraDescription, paraValueType);
                        parameter.UniqueID = par.uniqueID;
                        parameter.Type = paraType;
                        // The channel type derived from the PDO mapping decides below which
                        // counter supplies the id.
                        parameter.SetChannelType(subObject.PDOmapping);
                        parameter.SetOfflineAccess(parRef.locked, par.access);
                        // The parameter is added before its id is set. Parameter is a reference
                        // type, so the object in the list still receives the id.
                        parameters.Add(parameter);

                        // Input draws from the input counter and everything else from the output
                        // counter. For example, two inputs and then one output on a fresh manager
                        // get 0x03000001, 0x03000002 and 0x04000001.
                        if (parameter.ChannelType == ChannelType.Input)
                        {
                            parameter.ParameterId = _nInputParaId;
                            _nInputParaId++;
                        }
                        else
                        {
                            parameter.ParameterId = _nOutputParaId;
                            _nOutputParaId++;
                        }
                    }
                }
            }
            return parameters.ToArray();
        }

        /// <summary>
        /// Generate the device configurator configuration parameter for the group;
        /// </summary>
        /// <param name="parameterRef">The Reference to the parameter</param>
        /// <param name="parameterList">List of all parameters within the device description</param>
        /// <exception cref="System.ArgumentNullException">When <code>parameterRef</code> or <code>parameterList</code> is <code>null</code>.</exception>
        private Parameter[] GenerateConfigurationParameter(t_parameterGroupParameterRef parameterRef, t_parameterListParameter[] parameterList)
        {
            if (parameterRef == null)
            {
                throw new System.ArgumentNullException("parameterRef == null");
            }
            if (parameterList == null)
            {
                throw new System.ArgumentNullException("parameterList == null");
            }

            // Uses the same lookup and value rule as the mapping generator, but has no PDO filter
            // and sets no channel type.
            List<Parameter> parameters = new List<Parameter>();
            foreach (var par in parameterList)
            {
                Parameter parameter = null;
                if (par.uniqueID.Equals(parameterRef.uniqueIDRef))
                { // find the parameter

                    // generate parameter names and descriptions
                    IBuilderStringRef paraName = ParameterHelper.GenerateParameterNames(_builder, par);
                    IBuilderStringRef paraDescription = ParameterHelper.GenerateParameterDescription(_builder,
                                                                                                     par);

                    // generate parameter type
                    var paraType = ParameterHelper.GenerateType(_builder, par);
                    IBuilderValueType paraValueType = _builder.CreateValueType(paraType);

                    // generate parameter value
                    string value = string.Empty;
                    if (par.actualValue != null)
                    {
                        value = par.actualValue.value;
                    }
                    else if (par.defaultValue != null)
                    {
                        value = par.defaultValue.value;
                    }
                    paraValueType.SetDefaultValue(value);

                    // generate parameter
                    parameter = new Parameter(_nParameterId, paraName, paraDescription, paraValueType);
                    parameter.UniqueID = par.uniqueID;
                    parameter.Type = paraType;
                    parameter.SetOfflineAccess(parameterRef.locked, par.access);
                    _nParameterId++;
                    parameters.Add(parameter);
                }
            }
            return parameters.ToArray();
        }

        /// <summary>
        /// Builds the label for a group's section. Every vendor text label adds a string ref keyed
        /// by the group's unique ID in that label's language, and the last one added is returned.
        /// Only when no label exists does it fall back to description items. That fallback uses the
        /// description text as key and the fixed service parameters text as value. With neither
        /// kind of item, it returns null.
        /// </summary>
        private IBuilderStringRef GetStringRefFromParameterGroup(t_parameterGroup parameterGroup)
        {
            IBuilderStringRef stringRef = null;

            var value = string.Empty;
            var lang = string.Empty;
            var stringRefName = string.Empty;


            // try to find the vendor text label
            foreach (var item in parameterGroup.Items)
            {
                if (typeof(t_DeviceIdentityVendorTextLabel).IsAssignableFrom(item.GetType()))
                {
                    value = ((t_DeviceIdentityVendorTextLabel)item).Value;
                    stringRefName = parameterGroup.uniqueID;
                    lang = ((t_DeviceIdentityVendorTextLabel)item).lang;

                    stringRef = _builder.AddStringRef(lang, stringRefName, value);

                }
            }

            if (stringRef == null)
            {
                foreach (var item in parameterGroup.Items)
                {
                    if (typeof(t_DeviceIdentityVendorTextDescription).IsAssignableFrom(item.GetType()))
                    {
                        stringRefName = ((t_DeviceIdentityVendorTextDescription)item).Value;
                        lang = ((t_DeviceIdentityVendorTextDescription)item).lang;

                        stringRef = _builder.AddStringRef(lang, stringRefName,
                            ConstantsConnectorSection.ATTRIBUTE_PARAMSECTION_NAME_PL_SERVICE_PARAMETERS);
                    }
                }
            }
            return stringRef;
        }

        #endregion
    }
}
