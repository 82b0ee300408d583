/*
 * Detects control characters that would break a text layout, and lists them in escaped form for
 * messages.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V8Preview7.Helpers
{
    internal static class StringArgumentHelper {
        /// <summary>
        /// Keys are the control characters checked for. Values are their backslash escapes, used
        /// when listing them. Tab is not included, so a tab does not count as layout-breaking.
        /// </summary>
        private static readonly Dictionary<char, string> LayoutBreakingSymbols = new Dictionary<char, string> {
            { '\a', @"\a" },
            { '\b', @"\b" },
            { '\f', @"\f" },
            { '\n', @"\n" },
            { '\r', @"\r" },
            { '\v', @"\v" },
        };

        /// <summary>
        /// True when s contains any key character. Calling it on a null string throws.
        /// </summary>
        internal static bool BreaksLayout(this string s) {
            return s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;
        }

        internal static string LayoutBreakingSymbolsString() {
            // Joins the escaped forms with ", ", giving text such as \a, \b for use in messages.
            return string.Join(", ", LayoutBreakingSymbols.Values);
        }
    }
}
