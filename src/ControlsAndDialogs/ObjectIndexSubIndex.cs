/*
 * Parses an object identifier written as "index:subindex", or as "index" alone, into numbers and
 * compares two such identifiers.
 */
using System;

namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public class ObjectIndexSubIndex
    {
        /// <summary>
        /// The object index.
        /// </summary>
        public uint ObjectIndex { get; set; }

        /// <summary>
        ///  The sub-object index.
        /// </summary>
        public uint SubObjectIndex { get; set; }

        /// <summary>
        /// Indicates if the Object has Sub-Index 
        /// </summary>
        public bool HasSubIndex { get; set; }

        public ObjectIndexSubIndex(String amalgamatedId)
        {
            HasSubIndex = false;

            // Example: "4096:3" gives ObjectIndex from "4096", SubObjectIndex from "3" and
            // HasSubIndex true; "4096" leaves SubObjectIndex 0 and HasSubIndex false. Text after a
            // second colon is ignored, and a null argument throws on Split.
            var items = amalgamatedId.Split(':');
            var objectIndexString = items[0];
            var subIndexString = string.Empty;
            if (amalgamatedId.Split(':').Length > 1)
            {
                subIndexString = amalgamatedId.Split(':')[1];
                HasSubIndex = true;
            }

            ObjectIndex = Utilities.ConvertToUInt(objectIndexString);
            if (HasSubIndex)
            {
                SubObjectIndex = Utilities.ConvertToUInt(subIndexString);
            }
        }

        /// <summary>
        /// Returns if the current object index and sub index pair is equal to the specified object index and sub index pair
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(ObjectIndexSubIndex obj)
        {
            // Two identifiers match only if both or neither have a sub index, so "4096" and
            // "4096:0" differ. This overload does not override object.Equals, so Contains and
            // dictionary lookups still compare references.
            if (obj == null)
                return false;

            if (obj.HasSubIndex && HasSubIndex)
            {
                return obj.ObjectIndex == ObjectIndex && obj.SubObjectIndex == SubObjectIndex;
            }

            if (!obj.HasSubIndex && !HasSubIndex)
            {
                return obj.ObjectIndex == ObjectIndex;
            }
            return false;
        }
    }
}
