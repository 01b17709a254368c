/*
 * Type-name strings passed to the device description builder: "std:" marks base types and
 * "localTypes:" marks local types. ParameterManager uses the DWORD, BOOL, BYTE and STRING entries
 * for the head interface parameters. It uses LocalTypeEnum_MODULEADDRESSING as the declared type
 * of the module addressing parameter.
 */
namespace MelnoRio.Powerlink.OpenConfigurator
{
    internal static class ConstantsTypesSection
    {
        // Basetype value constants
        internal static string BasetypeValue_INT = "std:INT";
        internal static string BasetypeValue_UINT = "std:UINT";
        internal static string BasetypeValue_BYTE = "std:BYTE";
        internal static string BasetypeValue_STRING = "std:STRING";
        internal static string BasetypeValue_STRING80 = "std:STRING(80)";
        internal static string BasetypeValue_BOOL = "std:BOOL";
        internal static string BasetypeValue_UDINT = "std:UDINT";
        internal static string BasetypeValue_USINT = "std:USINT";
        internal static string BasetypeValue_DWORD = "std:DWORD";

        // Local type value constants
        internal static string LocalTypeValue_TOBJECTTYPE = "localTypes:t_ObjectType";
        /// <summary>
        /// Qualified local type values; each carries the localTypes prefix that the bare names
        /// below lack.
        /// </summary>
        internal static string LocalTypeValue_TSUBOBJECTTYPE = "localTypes:t_SubObject";
        internal static string LocalTypeValue_TDATATYPE = "localTypes:t_DataType";
        internal static string LocalTypeValue_TOBJECTACCESSTYPE = "localTypes:t_ObjectAccessType";
        internal static string LocalTypeValue_TOBJECTPDOMAPPING = "localTypes:t_ObjectPDOMapping";

        /// <summary>
        /// Bare local type names, without the localTypes prefix used by the values above.
        /// </summary>
        internal static string LocalTypeName_TOBJECT = "t_Object";
        internal static string LocalTypeName_TSUBOBJECT = "t_SubObject";
        internal static string LocalTypeName_TNODETYPE = "t_NodeType";

        /// <summary>
        /// The part after the prefix matches the enum name that ParameterManager registers through
        /// AddEnumType for the module addressing parameter.
        /// </summary>
        internal static string LocalTypeEnum_MODULEADDRESSING = "localTypes:t_ENUM_moduleAddressing";
    }
}
