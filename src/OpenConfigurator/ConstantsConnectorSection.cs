/*
 * Names used when building POWERLINK connectors and their parameter sections. CreateConnector
 * joins PREFIX_INTERFACE, a dot and a base name such as Configuration_INTERFACE, which gives
 * "PLK.Configuration". The service parameters text is the fallback label for groups that have only
 * a description.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    using System;

    internal static class ConstantsConnectorSection
    {
        internal static string Configuration_INTERFACE = "Configuration";

        // attributes for creating connectors
        internal static string Attribute_INTERFACE = "Common.POWERLINK";
        internal static string Attribute_INTERFACENAME = "POWERLINK";

        /// <summary>
        /// Display names for parameter sections. ParameterManager uses the service parameters entry
        /// as the value of its fallback section label.
        /// </summary>
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_GENERAL_FEATURES = "POWERLINK general features";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_CN_FEATURES = "Controlled node features";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_OBJECT_DICTIONARY = "Object Dictionary";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_COM_AREA = "Communication Profile Area";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_MANU_SPECIFIC_AREA = "Manufacturer specific profile area";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_STD_DEVICE_AREA = "Standardised Device Profile Area";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_STD_ITF_AREA = "Standardised interface profile area";
        internal static string ATTRIBUTE_PARAMSECTION_NAME_PL_SERVICE_PARAMETERS = "Service parameters";

        /// <summary>
        /// CreateConnector puts this in front of every connector name, separated from the base name
        /// by a dot.
        /// </summary>
        internal static string PREFIX_INTERFACE = "PLK";
    }
}
