/*
 * Converts imported Powerlink parameter entries into builder string references, type names and
 * enum types. The name and description generators derive one IEC-compatible identifier from the
 * first usable text, then register each language's text under that identifier through
 * AddStringRef. GenerateType returns "std:" plus the first element name, or for parameters with
 * allowed values creates an enum type through CreateEnum and returns its name. The static _Types
 * list remembers created enums across calls until ClearTypeList empties it.
 * CreateIECcompatibleIdentifierName sanitises text and asks the language scanner whether the
 * result reads as an identifier.
 */
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using Powerlink_MainImport;
using System;
using System.Collections.Generic;
using System.Text;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    static class ParameterHelper
    {
        /// <summary>
        /// Shared across all calls; unless ClearTypeList runs between builds, an enum already
        /// recorded here is not added to a new builder.
        /// </summary>
        static List<string> _Types = new List<string>();

        /// <summary>
        /// Labels take precedence: the first label fixes the identifier and every label adds its
        /// language's text under it, with the last reference returned. For example, label "Max
        /// speed" gives identifier "Max_speedName". Only when no label exists are descriptions used
        /// the same way; the result is null if neither exists.
        /// </summary>
        internal static IBuilderStringRef GenerateParameterNames(IBuilder builder, t_parameterListParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter == null");
            }
            IBuilderStringRef parameterName = null;

            string stName = string.Empty;
            foreach (object obj in parameter.Items)
            {
                if (typeof(t_DeviceIdentityVendorTextLabel).IsAssignableFrom(obj.GetType()))
                {
                    string stLang = ((t_DeviceIdentityVendorTextLabel)obj).lang;
                    string stText = ((t_DeviceIdentityVendorTextLabel)obj).Value;
                    if (stName == string.Empty)
                    {
                        stName = CreateIECcompatibleIdentifierName(stText) + "Name";
                    }
                    parameterName = builder.AddStringRef(stLang, stName, stText);
                }
            }
            if (parameterName == null) // no label found
            {
                foreach (object obj in parameter.Items)
                {
                    if (typeof(t_DeviceIdentityVendorTextDescription).IsAssignableFrom(obj.GetType()))
                    {
                        string lang = ((t_DeviceIdentityVendorTextDescription)obj).lang;
                        string text = ((t_DeviceIdentityVendorTextDescription)obj).Value;
                        if (stName == string.Empty)
                        {
                            // Only the first description can fall back to the uniqueID, which then
                            // serves as both identifier source and text; later null texts are
                            // passed on unchanged.
                            if (text == null)
                            {
                                text = parameter.uniqueID; 
                            }
                                stName = CreateIECcompatibleIdentifierName(text) + "Name";
                            
                        }
                        parameterName = builder.AddStringRef(lang, stName, text);
                    }
                }
            }
            return parameterName;
        }
        /// <summary>
        /// Every label of the value adds its text under the same stEnumName; the last reference is
        /// returned, or null when the value has no label.
        /// </summary>
        internal static IBuilderStringRef GenerateEnumNames(IBuilder builder, t_value values, string stEnumName)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder == null");
            }
            if (values == null)
            {
                throw new ArgumentNullException("label== null");
            }
            IBuilderStringRef EnumName = null;

            foreach (object obj in values.Items)
            {
                if (typeof(t_DeviceIdentityVendorTextLabel).IsAssignableFrom(obj.GetType()))
                {
                    string stLang = ((t_DeviceIdentityVendorTextLabel)obj).lang;
                    string stText = ((t_DeviceIdentityVendorTextLabel)obj).Value;
                    EnumName = builder.AddStringRef(stLang, stEnumName, stText);

                }
            }
           
            return EnumName;
        }
        internal static void ClearTypeList()
        {
            _Types.Clear();
        }

        /// <summary>
        /// The first non-null description fixes the identifier with a "Desc" suffix; null texts
        /// before it are skipped, and null texts after it are passed on. Returns null when no
        /// description has text.
        /// </summary>
        internal static IBuilderStringRef GenerateParameterDescription(IBuilder builder, t_parameterListParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter == null");
            }
            IBuilderStringRef parameterDesc = null;
            string stName = string.Empty;
            foreach (object obj in parameter.Items)
            {
                if (typeof(t_DeviceIdentityVendorTextDescription).IsAssignableFrom(obj.GetType()))
                {
                    string stLang = ((t_DeviceIdentityVendorTextDescription)obj).lang;
                    string stText = ((t_DeviceIdentityVendorTextDescription)obj).Value;
                    if (stName == string.Empty)
                    {
                        if (stText == null)
                        {
                            continue;
                        }
                        stName = CreateIECcompatibleIdentifierName(stText) + "Desc";
                    }
                    parameterDesc = builder.AddStringRef(stLang, stName, stText);
                }
            }
            return parameterDesc;
        }
        /// <summary>
        /// Items1ElementName needs at least one entry, or indexing throws; for an element name X
        /// without allowed values the result is "std:X".
        /// </summary>
        internal static string GenerateType(IBuilder builder, t_parameterListParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter == null");
            }

            string stStdType;

            if (parameter.allowedValues != null && parameter.allowedValues.value != null &&
                    parameter.allowedValues.value.Length != 0)
            {
                stStdType = CreateEnum(builder, parameter);
            }
            else
            {
                stStdType = "std:" + parameter.Items1ElementName[0].ToString();
            }

            return stStdType;
        }

        private static string CreateEnum(IBuilder builder, t_parameterListParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter == null");
            }
            if (builder == null)
            {
                throw new ArgumentNullException("builder == null");
            }

            // Every "UID" occurrence is removed, so uniqueID "UID_P1" gives "ENUM_P1", and
            // uniqueIDs that differ only in those letters share one enum name.
            string stEnumName = "ENUM" + parameter.uniqueID.Replace("UID", "");
            string stStdType = "std:" + parameter.Items1ElementName[0].ToString();

            // A name already in _Types is returned without adding the enum again.
            if (!_Types.Contains(stEnumName))
            {
                IBuilderEnumType enumType = builder.AddEnumType(stEnumName, stStdType);

                // Members are numbered in allowed-value order by appending the index: "ENUM_P1"
                // yields "ENUM_P10", "ENUM_P11", and so on.
                int i = 0;
                foreach (t_value value in parameter.allowedValues.value)
                {
                    string stValue = value.value;

                    IBuilderValueType enumValue = builder.CreateValueType(stStdType);
                    string stName = stEnumName + i;
                    // Each member's value is the allowed-value text set as the default of the
                    // enum's base type.
                    enumValue.SetDefaultValue(stValue);

                    IBuilderStringRef enumName = GenerateEnumNames(builder, value, stName);
                    enumType.AddEnum(stName, enumValue, enumName);
                    i++;
                }

                _Types.Add(stEnumName);
            }
            return stEnumName;
        }

        /// <summary>
        /// Keeps ASCII letters and digits and collapses every run of other characters, including
        /// non-ASCII letters, into one underscore. Example: "3 Phase-Current (A)" starts with a
        /// digit, so it becomes "_3_Phase_Current_A_", and trimming gives "_3_Phase_Current_A". A
        /// null input is treated as empty.
        /// </summary>
        internal static string CreateIECcompatibleIdentifierName(string origName)
        {
            bool bWasUnderline = false;
            StringBuilder sb = new StringBuilder();

            // add "_" if the first character is an number
            origName = origName ?? string.Empty;
            // Setting bWasUnderline here stops a following non-alphanumeric character from adding
            // a second underscore.
            if (origName.Length > 0 && "0123456789".IndexOf(origName[0]) >= 0)
            {
                sb.Append('_');
                bWasUnderline = true;
            }

            for (int i = 0; i < origName.Length; i++)
            {
                char actChar = origName[i];
                if (actChar >= '0' && actChar <= '9' || actChar >= 'a' && actChar <= 'z' || actChar >= 'A' && actChar <= 'Z')
                {
                    sb.Append(actChar);
                    bWasUnderline = false;
                }
                else if (!bWasUnderline)
                {
                    sb.Append('_');
                    bWasUnderline = true;
                }
            }

            // remove "_" at the end of string
            string stIECname = sb.ToString();
            // Runs are already collapsed, so at most one trailing underscore exists to remove.
            if (stIECname.EndsWith("_"))
            {
                stIECname = stIECname.Substring(0, stIECname.Length - 1);
            }

            // check for keyword
            IToken token = new IToken();
            // Only the first scanned token is checked; anything that does not scan as an
            // identifier, such as a keyword, gets a trailing underscore.
            APEEnvironment.LanguageModelMgr.CreateScanner(stIECname).GetNext(ref token);
            if (token.Type != TokenType.Ident)
            {
                return stIECname + "_";
            }
            else
            {
                return stIECname;
            }
        }

    }
}
