using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>
    /// GS1 element strings (GS1-128 and GS1 DataMatrix): application identifiers with their data,
    /// variable-length data ended by the group separator (FNC1).
    /// </summary>
    internal static class Gs1
    {
        public const char GroupSeparator = (char)BarcodeConstants.Gs1Mark;

        /// <summary>The application identifiers used here with the fixed length of their data (0: variable).</summary>
        private static readonly Dictionary<string, int> Identifiers = new Dictionary<string, int>
        {
            { "01", 14 }, { "10", 0 }, { "17", 6 }, { "21", 0 }, { "30", 0 }, { "3103", 6 },
            { "8005", 6 }, { "91", 0 }, { "92", 0 }, { "93", 0 }, { "240", 0 },
        };

        /// <summary>The check digit of a GTIN, EAN or other GS1 number whose digits are given without it.</summary>
        public static int CheckDigit(string digitsWithoutCheck)
        {
            var sum = 0;
            for (var i = 0; i < digitsWithoutCheck.Length; i++)
            {
                var digit = digitsWithoutCheck[digitsWithoutCheck.Length - 1 - i] - '0';
                sum += i % 2 == 0 ? digit * 3 : digit;
            }
            return (10 - sum % 10) % 10;
        }

        public static bool IsDigits(string text) => !string.IsNullOrEmpty(text) && text.All(c => c >= '0' && c <= '9');

        /// <summary>True when the digits end with their right check digit.</summary>
        public static bool HasValidCheckDigit(string digits) =>
            IsDigits(digits) && digits.Length > 1 && CheckDigit(digits.Substring(0, digits.Length - 1)) == digits[digits.Length - 1] - '0';

        /// <summary>
        /// The elements of a GS1 element string (a leading symbology identifier such as "]C1" or
        /// "]d2" and a leading FNC1 are skipped), or null when it is not one: an unknown identifier,
        /// data too short, or no GTIN first.
        /// </summary>
        public static IReadOnlyDictionary<string, string> TryParse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var position = text.StartsWith("]", StringComparison.Ordinal) && text.Length > 3 ? 3 : 0;
            if (position < text.Length && text[position] == GroupSeparator)
                position++;
            var elements = new Dictionary<string, string>();
            while (position < text.Length)
            {
                var identifier = Identifiers.Keys.FirstOrDefault(ai => string.CompareOrdinal(text, position, ai, 0, ai.Length) == 0);
                if (identifier == null || elements.ContainsKey(identifier))
                    return null;
                position += identifier.Length;
                var length = Identifiers[identifier];
                string data;
                if (length > 0)
                {
                    if (position + length > text.Length)
                        return null;
                    data = text.Substring(position, length);
                    position += length;
                }
                else
                {
                    var end = text.IndexOf(GroupSeparator, position);
                    data = end < 0 ? text.Substring(position) : text.Substring(position, end - position);
                    position = end < 0 ? text.Length : end;
                }
                elements.Add(identifier, data);
                if (position < text.Length && text[position] == GroupSeparator)
                    position++;
            }
            return elements.ContainsKey("01") && IsDigits(elements["01"]) ? elements : null;
        }
    }
}
