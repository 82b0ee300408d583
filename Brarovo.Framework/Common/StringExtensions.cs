using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Brarovo.Framework.Common
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        public static bool IsNullOrWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text);

        /// <summary>The items written out with the separator between them.</summary>
        public static string Join<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);

        /// <summary>The number written in the text, or 0 when it holds none.</summary>
        public static int IntParseOrDefault(this string text) =>
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;

        /// <summary>The digits of the text only ("+7 (900) 12-34" gives "79001234").</summary>
        public static string LeaveOnlyDigits(this string text) =>
            text == null ? null : new string(text.Where(c => c >= '0' && c <= '9').ToArray());
    }
}
