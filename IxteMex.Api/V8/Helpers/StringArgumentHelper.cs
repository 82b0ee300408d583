/*
 * Detects control characters that break a layout or are invalid in XML, and lists the
 * layout-breaking characters in readable escaped form for messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IxteMex.Api.V8.Helpers
{
    static class StringArgumentHelper
    {
        internal static bool BreaksLayout(this string s)
        {
            // Returns true if any dictionary key appears; for example "a\nb" gives true and "abc"
            // gives false.
            return s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;
        }

        internal static string LayoutBreakingSymbolsString()
        {
            // Joins the escaped spellings, not the raw characters, with ", ".
            return String.Join(", ", LayoutBreakingSymbols.Values);
        }

        internal static bool BreaksXmlSerialization(this string s)
        {
            try
            {
                // Any exception thrown here is caught and reported as breaking.
                XmlConvert.VerifyXmlChars(s);
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Each key is a raw character, and its value is the escape spelling shown to users.
        /// </summary>
        private static readonly Dictionary<char, string> LayoutBreakingSymbols = new Dictionary<char, string>
        {
            { '\a', @"\a" },
            { '\b', @"\b" },
            { '\f', @"\f" },
            { '\n', @"\n" },
            { '\r', @"\r" },
            { '\v', @"\v" }
        };
    }
}
