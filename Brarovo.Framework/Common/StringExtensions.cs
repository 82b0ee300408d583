using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Brarovo.Framework.Common
{
    public static class StringExtensions
    {
        /// <summary>The format with the arguments put in, as <see cref="string.Format(string, object[])"/> (the current culture).</summary>
        public static string FormatWith(this string format, params object[] args) => string.Format(format, args);

        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>The text without the characters an XML document cannot hold (control characters, lone surrogates); null stays null.</summary>
        public static string RemoveInvalidXmlChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                if (i + 1 < text.Length && System.Xml.XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i]))
                {
                    result.Append(text[i]).Append(text[i + 1]);
                    i++;
                }
                else if (System.Xml.XmlConvert.IsXmlChar(text[i]))
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }

        public static bool IsNullOrWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text);

        /// <summary>True when the whole text (not only a part of it) matches the pattern.</summary>
        public static bool Match(this string text, Regex pattern)
        {
            var match = pattern.Match(text);
            return match.Success && match.Index == 0 && match.Length == text.Length;
        }

        /// <summary>The items written out with the separator between them.</summary>
        public static string Join<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);

        /// <summary>Each item's text by the selector, written out with the separator between them.</summary>
        public static string Join<T>(this IEnumerable<T> items, string separator, Func<T, string> selector) =>
            string.Join(separator, items.Select(selector));

        /// <summary>The number written in the text, or 0 when it holds none.</summary>
        public static int IntParseOrDefault(this string text) =>
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;

        /// <summary>The digits of the text only ("+7 (900) 12-34" gives "79001234").</summary>
        public static string LeaveOnlyDigits(this string text) =>
            text == null ? null : new string(text.Where(c => c >= '0' && c <= '9').ToArray());

        /// <summary>A phone number as typed without its separators: digits only, after a leading "+" if there is one.</summary>
        public static string RemoveExtraCharsFromPhoneString(this string phone)
        {
            if (phone == null)
                return null;
            var trimmed = phone.Trim();
            return (trimmed.StartsWith("+", System.StringComparison.Ordinal) ? "+" : string.Empty) + trimmed.LeaveOnlyDigits();
        }

        /// <summary>The text without leading and trailing white space; none stays none.</summary>
        public static string TrimSafe(this string text) => text?.Trim();

        /// <summary>The length of the text; 0 for none.</summary>
        public static int NullSafeLength(this string text) => text?.Length ?? 0;

        /// <summary>Appends the formatted text (current culture) and a line end.</summary>
        public static StringBuilder AppendFormatLine(this StringBuilder builder, string format, params object[] args) =>
            builder.AppendFormat(format, args).AppendLine();

        /// <summary>The text cut to <paramref name="maxLength"/> characters, an ellipsis ending it when it was cut.</summary>
        public static string TrimWithEllipsis(this string text, int maxLength)
        {
            const string ellipsis = "…";
            if (text == null || text.Length <= maxLength)
                return text;
            return maxLength <= ellipsis.Length ? text.Substring(0, maxLength) : text.Substring(0, maxLength - ellipsis.Length) + ellipsis;
        }

        /// <summary>Each word begun with a capital letter, in the current culture ("ivan petrov" gives "Ivan Petrov").</summary>
        public static string CapitalizeWords(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var result = text.ToCharArray();
            for (var i = 0; i < result.Length; i++)
            {
                if (char.IsLetter(result[i]) && (i == 0 || !char.IsLetter(result[i - 1])))
                    result[i] = char.ToUpper(result[i], CultureInfo.CurrentCulture);
            }
            return new string(result);
        }

        /// <summary>Appends the items with the separator between them.</summary>
        public static StringBuilder AppendJoin<T>(this StringBuilder builder, string separator, IEnumerable<T> items) =>
            builder.Append(string.Join(separator, items));

        /// <summary>
        /// Fills the placeholders {0}, {1}, ... of <paramref name="format"/> with the pairs in order:
        /// each value put into its own format (First), or kept as given when that is null; an empty
        /// value fills its placeholder with nothing. A formatted value that follows another one gets
        /// <paramref name="delimiter"/> before it.
        /// </summary>
        public static string FormatPairs(this string format, IEnumerable<Pair<string, string>> pairs, string delimiter)
        {
            var texts = new List<object>();
            var hasFormattedText = false;
            foreach (var pair in pairs)
            {
                if (string.IsNullOrWhiteSpace(pair.Second))
                {
                    texts.Add(string.Empty);
                }
                else if (pair.First == null)
                {
                    texts.Add(pair.Second);
                }
                else
                {
                    var text = string.Format(pair.First, pair.Second);
                    texts.Add(hasFormattedText ? delimiter + text : text);
                    hasFormattedText = true;
                }
            }
            return string.Format(format, texts.ToArray());
        }
    }
}
