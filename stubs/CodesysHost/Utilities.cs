// Stand-in for the CODESYS host API: the host's list type and conversion helpers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _3S.CoDeSys.Utilities
{
    public class LList<T> : List<T>
    {
        public LList() { }
        public LList(IEnumerable<T> items) : base(items) { }
    }

    public static class LListExtensions
    {
        public static LList<T> ToLList<T>(this IEnumerable<T> source) => new LList<T>(source);

        // Decimal, or hexadecimal after "0x", "16#" or ":".
        public static uint ConvertToUInt(this string value)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            if (value.StartsWith("16#") || value.StartsWith("0x") || value.StartsWith(":"))
                return uint.Parse(value.Split(value.StartsWith("0x") ? 'x' : '#')[1], NumberStyles.AllowHexSpecifier);
            return uint.Parse(value);
        }
    }
}
