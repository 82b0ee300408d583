using System;
using System.Collections.Generic;
using System.Globalization;
using NaturalSort.Extension;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Compares texts so that runs of digits count as numbers: table "2" comes before table "10",
    /// "A9" before "A10"; the other parts compare as the culture orders words.
    /// </summary>
    public static class AlphanumStringComparer
    {
        public static int CompareStrings(string x, string y, CultureInfo culture)
        {
            var comparer = StringComparer.Create(culture ?? CultureInfo.CurrentCulture, false);
            return comparer.WithNaturalSort().Compare(x, y);
        }
    }
}
