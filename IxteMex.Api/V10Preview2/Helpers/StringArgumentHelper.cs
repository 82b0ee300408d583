/*
 * Checks strings for characters that would break text layout or XML output, and lists the
 * layout-breaking characters in escaped form for use in messages.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IxteMex.Api.V10Preview2.Helpers
{
    using IxteMexApiV10::IxteMex.Api;
    static class StringArgumentHelper
    {
        /// <summary>
        /// Keys are the control characters counted as layout-breaking. Values are their escaped,
        /// printable spellings, which LayoutBreakingSymbolsString uses.
        /// </summary>
        static readonly Dictionary<Char, String> LayoutBreakingSymbols = new Dictionary<Char, String>{
                                                                                                                      { '\a', @"\a" },
                                                                                                                      { '\b', @"\b" },
                                                                                                                      { '\f', @"\f" },
                                                                                                                      { '\n', @"\n" },
                                                                                                                      { '\r', @"\r" },
                                                                                                                      { '\v', @"\v" }
                                                                                                                  };

        /// <summary>
        /// Returns true when any key character occurs. An empty string gives false, and a null
        /// string throws because IndexOfAny is called on it.
        /// </summary>
        internal static Boolean BreaksLayout(this String s) => s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;

        /// <summary>
        /// Joins the six escaped spellings with ", " in the dictionary's enumeration order, so the
        /// result is one line of six escapes.
        /// </summary>
        internal static String LayoutBreakingSymbolsString() => String.Join(", ", LayoutBreakingSymbols.Values);

        /// <summary>
        /// Returns true when XmlConvert.VerifyXmlChars throws, and the bare catch treats any
        /// exception that way. The check differs from BreaksLayout: "a\nb" breaks layout but not
        /// XML, since newline is a valid XML character, while a string holding '\a' breaks both.
        /// </summary>
        internal static Boolean BreaksXmlSerialization(this String s)
        {
            try
            {
                XmlConvert.VerifyXmlChars(s);
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
