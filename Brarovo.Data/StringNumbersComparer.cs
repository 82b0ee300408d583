/*
 * Orders strings numerically when both parse as int, and otherwise falls back to ordinal
 * comparison.
 */
using System.Collections.Generic;

namespace Brarovo.Data
{
    public sealed class StringNumbersComparer : IComparer<string>
    {
        public int Compare(string value1, string value2)
        {
            int i1;
            int i2;
            if (!int.TryParse(value1, out i1) || !int.TryParse(value2, out i2))
            {
                return string.CompareOrdinal(value1, value2);
            }
            // For "10" and "9" this returns 1, so "9" sorts first, whereas ordinal order would put
            // "10" first.
            return i1 - i2;
        }
    }
}
