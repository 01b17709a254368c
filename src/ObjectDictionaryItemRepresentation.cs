/*
 * Builds one display row for a Powerlink object dictionary entry from any of four sources: a
 * device parameter with named sub-elements, a parameter whose numeric Id packs the index and
 * subindex, a t_Object, or a t_Object with one of its sub-objects. Each constructor fills Index,
 * SubIndex, Name and the access type in its own way and then calls GenerateUniqueId.
 * GenerateUniqueId joins Index and SubIndex into the ObjectIndex key, so it must run after both
 * are set. A null argument returns early and leaves every property at its default, with
 * ObjectIndex null.
 */
using System;
using Powerlink_MainImport;
using _3S.CoDeSys.DeviceObject;
using MelnoRio.Powerlink.ControlsAndDialogs;

namespace MelnoRio.Powerlink
{
    public class ObjectDictionaryItemRepresentation
    {
        //Constructors
        /// <summary>
        /// Functions which convert a parameter, value, object or subobject into an item representation
        /// </summary>
        /// <param name="parameter">The parameter to be converted</param>
        public ObjectDictionaryItemRepresentation(IParameter parameter)
        {
            if (parameter == null) return;

            // Enum.Parse throws when the AccessType text is not an exact, case-sensitive
            // AccessTypes member name.
            AccessType = (AccessTypes)Enum.Parse(typeof(AccessTypes), parameter.SubElements["AccessType"].Value);
            DefaultValue = string.IsNullOrWhiteSpace(parameter.SubElements["DefaultValue"].Value)
                ? string.Empty
                : parameter.SubElements["DefaultValue"].Value;
            Index = parameter.SubElements["Index"].Value;
            // Single quotes are removed from the name.
            Name = parameter.SubElements["Name"].Value.Replace("'", string.Empty);
            // The leading ":" lets Index + SubIndex form one key; with no SubIndex element the key
            // is the index alone.
            SubIndex = parameter.SubElements.Contains("SubIndex") ? ":" + parameter.SubElements["SubIndex"].Value : string.Empty;
            ParentName = parameter.Section.Name;
            Parameter = parameter;
            GenerateUniqueId();
        }
        public IParameter Parameter;

        /// <summary>
        /// Creates a representation of the an existing IParameter and its value
        /// </summary>
        /// <param name="param">The parameter from which the values should be taken</param>
        /// <param name="value">The current value to be set</param>
        public ObjectDictionaryItemRepresentation(IParameter param, string value)
        {
            if (param == null) return;

            // When the parameter has neither sub-elements nor all the 0x05000000 bits in its Id,
            // nothing is set and ObjectIndex stays null.
            if (param.HasSubElements)
            {
                AccessType = (AccessTypes)Enum.Parse(typeof(AccessTypes), param.SubElements["AccessType"].Value);
                // The supplied value is used as both the default and the current value.
                DefaultValue = value;
                Value = value;
                Index = param.SubElements["Index"].Value;
                Name = param.SubElements["Name"].Value.Replace("'", string.Empty);
                SubIndex = param.SubElements.Contains("SubIndex") ? ":" + param.SubElements["SubIndex"].Value : string.Empty;

                GenerateUniqueId();
            }
            else if ((param.Id & 0x05000000) == 0x05000000)
            {
                Name = param.VisibleName;

                // For example, Id 0x05100001 masks to 0x00100001 and shifts to 0x1000, giving
                // "16#1000".
                var objIndex = (param.Id & ~(long)0x05000000) >> 8;
                Index = "16#" + objIndex.ToString("X4");

                var indexBits = 0x05000000 | (objIndex << 8);
                // Continuing the example, indexBits is 0x05100000, which leaves 0x01 and gives
                // ":16#01"; a zero remainder gives no subindex.
                SubIndex = (param.Id & ~indexBits) != 0 ? ":16#" + (param.Id & ~indexBits).ToString("X2") : string.Empty;

                Value = param.Value;
                GenerateUniqueId();
            }
        }

        /// <summary>
        /// Creates a representation of the an existing t_Object and its value
        /// </summary>
        /// <param name="theObject"></param>
        public ObjectDictionaryItemRepresentation(t_Object theObject)
        {
            if (theObject == null) return;

            // Only the first two bytes of the index array are read, in the machine's byte order.
            var objIndex = BitConverter.ToUInt16(theObject.index, 0);
            // "X" has no fixed width, so 0x0200 gives "16#200", unlike the four-digit form built
            // from a parameter Id.
            Index = "16#" + objIndex.ToString("X");
            Name = theObject.name;
            SubIndex = string.Empty;
            AccessType = GetAccessType(theObject.accessType);
            DefaultValue = theObject.defaultValue ?? string.Empty;
            ParentName = theObject.name;

            // ActualValue stays null when the source value is null or empty.
            if (!string.IsNullOrEmpty(theObject.actualValue))
            {
                ActualValue = theObject.actualValue;
            }
            GenerateUniqueId();
        }

        /// <summary>
        /// Creates a representation of the an existing t_ObjectSubObject and its value
        /// </summary>
        /// <param name="theObject"></param>
        /// <param name="theSubObject"></param>
        public ObjectDictionaryItemRepresentation(t_Object theObject, t_ObjectSubObject theSubObject)
        {
            if (theObject == null || theSubObject == null) return;

            var objIndex = BitConverter.ToUInt16(theObject.index, 0);
            // Only the first byte of the subindex array is used.
            var subIndex = theSubObject.subIndex[0];
            Name = theSubObject.name;
            Index = "16#" + objIndex.ToString("X");
            SubIndex = ":16#" + subIndex.ToString("X2");
            AccessType = GetAccessType(theSubObject.accessType);
            DefaultValue = theSubObject.defaultValue ?? string.Empty;
            ParentName = theObject.name;

            if (!string.IsNullOrEmpty(theSubObject.actualValue))
            {
                ActualValue = theSubObject.actualValue;
            }

            GenerateUniqueId();
        }

        public string Index { get; set; }
        public string SubIndex { get; set; }
        public ObjectIndexSubIndex ObjectIndex { get; set; }

        public AccessTypes AccessType { get; set; }

        public string VariableType { get; set; }

        public string DefaultValue { get; set; }
        public string ActualValue { get; private set; }

        public int BitLength { get; set; }
        public string Name { get; set; }
        public string ParentName { get; set; }
        public string Value { get; private set; }

        private AccessTypes GetAccessType(t_ObjectAccessType accessType)
        {
            switch (accessType)
            {
                case t_ObjectAccessType.ro:
                    return AccessTypes.RO;

                case t_ObjectAccessType.wo:
                    return AccessTypes.WO;

                case t_ObjectAccessType.rw:
                    return AccessTypes.RW;

                case t_ObjectAccessType.@const:
                    return AccessTypes.Const;
            }
            // Any access type other than the four listed maps to None.
            return AccessTypes.None;
        }

        private void GenerateUniqueId()
        {
            ObjectIndex = new ObjectIndexSubIndex(Index + SubIndex);
        }

        public enum AccessTypes
        {
            None,
            RO,
            WO,
            RW,
            Const
        }
    }
}
