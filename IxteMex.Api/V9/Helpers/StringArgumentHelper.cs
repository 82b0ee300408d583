/*
 * Detects strings holding any of the six control characters keyed in the table, or characters
 * XmlConvert rejects. It also joins the table's escaped forms into one comma-separated string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IxteMex.Api.V9.Helpers
{
    internal static class StringArgumentHelper
    {
        private static readonly Dictionary<char, string> LayoutBreakingSymbols = new Dictionary<char, string>
        {
            {'\a', @"\a"},
            {'\b', @"\b"},
            {'\f', @"\f"},
            {'\n', @"\n"},
            {'\r', @"\r"},
            {'\v', @"\v"}
        };

        /// <summary>
        /// A null string throws NullReferenceException here, because IndexOfAny is called on it.
        /// </summary>
        internal static bool BreaksLayout(this string s)
            => s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;

        internal static string LayoutBreakingSymbolsString() => string.Join(", ", LayoutBreakingSymbols.Values);

        /// <summary>
        /// Any exception from VerifyXmlChars counts as breaking, so a null string also returns
        /// true.
        /// </summary>
        internal static bool BreaksXmlSerialization(this string s)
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
