extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using JetBrains.Annotations;

namespace IxteMex.Api.V10Preview1.Helpers
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Расширения для проверки "ломающих" вывод символов в строках
    /// </summary>
    internal static class StringArgumentHelper
    {
        /// <summary>
        /// "Символы разметки", ломающие вывод, и их текстовые обозначения.
        /// </summary>
        private static readonly Dictionary<char, string> LayoutBreakingSymbols = new Dictionary<char, string>
        {
            { '\a', @"\a" }, // Alarm (beep)
            { '\b', @"\b" }, // Backspace
            { '\f', @"\f" }, // Formfeed
            { '\n', @"\n" }, // New line
            { '\r', @"\r" }, // Carriage return
            { '\v', @"\v" }  // Vertical tab
        };

        /// <summary>
        /// Проверка, содержит ли строка "символы разметки"
        /// </summary>
        [Pure]
        internal static bool BreaksLayout([NotNull] this string s)
        {
            // True if any of the six control characters appears anywhere; for "a\tb" it returns
            // false because tab is not in the table.
            return s.IndexOfAny(LayoutBreakingSymbols.Keys.ToArray()) >= 0;
        }

        /// <summary>
        /// Строка с перечислением запрещённых символов
        /// </summary>
        internal static string LayoutBreakingSymbolsString()
        {
            // Lists the readable escapes in dictionary order, e.g. "\a, \b, \f, \n, \r, \v", for
            // use in error messages.
            return string.Join(", ", LayoutBreakingSymbols.Values);
        }

        /// <summary>
        /// Проверка на наличие символов в XML, которые нельзя будет сериализовать и будет ошибка в плагине
        /// https://github.com/dotnet/docs/blob/master/docs/standard/data/xml/invalid-characters-in-xml.md
        /// </summary>
        /// <param name="s">Строка для проверки (в нашем случае - текст чека)</param>
        /// <returns>True, если есть символы, нарушающие сериализацию в формат XML</returns>
        internal static bool BreaksXmlSerialization(this string s)
        {
            try
            {
                // Throws on the first character not allowed in XML; a null string also ends up in
                // the catch and is reported as breaking serialization.
                XmlConvert.VerifyXmlChars(s);
                return false;
            }
            catch
            {
                // Every exception, not only XmlException, counts as "breaks serialization".
                return true;
            }
        }
    }
}
