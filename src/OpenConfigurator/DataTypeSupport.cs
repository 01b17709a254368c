/*
 * Translates numeric data type codes into type names and bit widths, and translates type names
 * back into IEC names and widths, all from one static table. Lookups by code use a hashed search
 * and fall back to a resource string or zero. Lookups by name scan the whole table, ignoring case,
 * and compare against the PowerlinkType property. The enum conversion at the end does not use the
 * table and parses the name directly. No call order is needed because every method only reads the
 * shared table.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    public class DataTypeSupport
    {
        /// <summary>
        /// Keys are the numeric data type codes, so their listing order does not affect lookups. A
        /// width of 0 marks entries whose size is not fixed here, such as strings or domains.
        /// </summary>
        private static Dictionary<uint, DataTypes> dataTypes =
            new Dictionary<uint, DataTypes>
            {
                { 1, new DataTypes("BOOLEAN", "BOOL", 8) },
                { 2, new DataTypes("INTEGER8", "SINT", 8) },
                { 3, new DataTypes("INTEGER16", "INT", 16) },
                { 4, new DataTypes("INTEGER32", "DINT", 32) },
                { 5, new DataTypes("UNSIGNED8", "USINT", 8) },
                { 6, new DataTypes("UNSIGNED16", "UINT", 16) },
                { 7, new DataTypes("UNSIGNED32", "UDINT", 32) },
                { 8, new DataTypes("REAL32", "REAL", 32) },
                { 9, new DataTypes("VISIBLE_STRING", "STRING", 0) },
                { 16, new DataTypes("INTEGER24", "ARRAY[1..3] of SINT", 24) },
                { 17, new DataTypes("REAL64", "LREAL", 64) },
                { 18, new DataTypes("INTEGER40", "ARRAY[1..5] of SINT", 40) },
                { 19, new DataTypes("INTEGER48", "ARRAY[1..6] of SINT", 48) },
                { 20, new DataTypes("INTEGER56", "ARRAY[1..7] of SINT", 56) },
                { 21, new DataTypes("INTEGER64", "LINT", 64) },
                { 10, new DataTypes("OCTET_STRING", "STRING", 0) },
                { 11, new DataTypes("UNICODE_STRING", "WSTRING", 0) },
                { 12, new DataTypes("TIME_OF_DAY", "TIME_OF_DAY", 0) },
                { 13, new DataTypes("TIME_DIFF", "TIME", 0) },
                { 15, new DataTypes("DOMAIN", "DOMAIN", 0) },
                { 22, new DataTypes("UNSIGNED24", "ARRAY[1..3] of USINT", 24) },
                { 24, new DataTypes("UNSIGNED40", "ARRAY[1..5] of USINT", 40) },
                { 25, new DataTypes("UNSIGNED48", "ARRAY[1..6] of USINT", 48) },
                { 26, new DataTypes("UNSIGNED56", "ARRAY[1..7] of USINT", 56) },
                { 27, new DataTypes("UNSIGNED64", "ULINT", 64) },
                { 0x401, new DataTypes("MAC_ADDRESS", "MAC_ADDRESS", 0) },
                { 0x402, new DataTypes("IP_ADDRESS", "IP_ADDRESS", 0) },
                { 0x403, new DataTypes("NETTIME", "NETTIME", 0) },
                { 0x4FF, new DataTypes("SPECIALTYPE", "SPECIALTYPE", 0) }
            };

        public static string GetIecType(uint value)
        {
            DataTypes dataType;

            // An unknown code returns the resource text instead of throwing.
            if (!dataTypes.TryGetValue(value, out dataType))
            {
                return Properties.Resources.UnknownDataType;
            }

            return dataType.IecType;
        }

        public static string GetPowerlinkDataType(uint value)
        {
            DataTypes dataType;

            if (!dataTypes.TryGetValue(value, out dataType))
            {
                return Properties.Resources.UnknownDataType;
            }

            return dataType.PowerlinkType;
        }

        public static uint GetNumberOfBits(uint value)
        {
            DataTypes dataType;

            if (!dataTypes.TryGetValue(value, out dataType))
            {
                // Zero means either an unknown code or a type without a fixed width, so callers
                // cannot tell the two cases apart.
                return 0;
            }

            return dataType.NumberOfBits;
        }

        public static string GetIecTypeFromPowerlinkDataType(string powerlinkType)
        {
            // If nothing matches, FirstOrDefault yields a default KeyValuePair whose Value is
            // null, which the null-conditional operator below handles.
            DataTypes dataType = (from type in dataTypes
                                  where string.Equals(type.Value.PowerlinkType, powerlinkType, StringComparison.InvariantCultureIgnoreCase)
                                  select type).FirstOrDefault().Value;

            // An unknown name still gets the prefix. For example, "INTEGER16" gives "std:" plus
            // its IEC name, while "FOO" gives "std:" alone.
            return "std:" + (dataType?.IecType ?? string.Empty);
        }

        public static uint GetNumberOfBitsFromPowerlinkDataType(string powerlinkType)
        {
            DataTypes dataType = (from type in dataTypes
                                  where string.Equals(type.Value.PowerlinkType, powerlinkType, StringComparison.InvariantCultureIgnoreCase)
                                  select type).FirstOrDefault().Value;

            return dataType?.NumberOfBits ?? 0;
        }

        public static PlkDataType GetPlkDataTypeFromPowerlinkType(string powerlinkType)
        {
            // Unlike the table lookups, this is case-sensitive. It throws on a null or
            // unrecognised name instead of returning a fallback.
            return (PlkDataType)Enum.Parse(typeof(PlkDataType), powerlinkType);
        }
    }
}
