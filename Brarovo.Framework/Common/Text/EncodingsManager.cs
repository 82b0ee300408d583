using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Brarovo.Framework.Common.Text
{
    /// <summary>Maps printer code page names ("866", "1200") to encodings and picks the one a text needs.</summary>
    public static class EncodingsManager
    {
        /// <summary>Hebrew alef and Arabic alef: a code page that holds either carries a right-to-left script.</summary>
        private static readonly string[] RightToLeftLetters = { "\u05D0", "\u0627" };

        /// <summary>
        /// The encoding of a code page given by number ("866") or by name ("utf-8"), failing on
        /// characters it lacks; null when the system has no such code page.
        /// </summary>
        public static Encoding GetEncoding(string codePageName)
        {
            if (string.IsNullOrEmpty(codePageName))
            {
                return null;
            }

            try
            {
                return int.TryParse(codePageName, NumberStyles.Integer, CultureInfo.InvariantCulture, out var codePage)
                    ? Encoding.GetEncoding(codePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback)
                    : Encoding.GetEncoding(codePageName, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// The first of the code pages (in the given order) that holds every character of the text;
        /// when none does, the one holding the most of them (the first of equals). Null when no
        /// code page is given or the system knows none of them.
        /// </summary>
        public static string GetOptimalCodePageName(IEnumerable<string> codePageNames, string text)
        {
            var characters = SplitCharacters(text ?? string.Empty);
            string best = null;
            var bestCount = -1;

            foreach (var codePageName in codePageNames)
            {
                var encoding = GetEncoding(codePageName);
                if (encoding == null)
                {
                    continue;
                }

                var count = characters.Count(character => CanEncode(encoding, character));
                if (count == characters.Count)
                {
                    return codePageName;
                }

                if (count > bestCount)
                {
                    best = codePageName;
                    bestCount = count;
                }
            }

            return best;
        }

        /// <summary>True when the code page holds a right-to-left script (Hebrew or Arabic letters).</summary>
        public static bool IsRightToLeftSupported(string codePageName)
        {
            var encoding = GetEncoding(codePageName);
            return encoding != null && RightToLeftLetters.Any(letter => CanEncode(encoding, letter));
        }

        private static bool CanEncode(Encoding encoding, string character)
        {
            try
            {
                encoding.GetBytes(character);
                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>The text's characters, a surrogate pair kept as one.</summary>
        private static List<string> SplitCharacters(string text)
        {
            var characters = new List<string>(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var length = char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]) ? 2 : 1;
                characters.Add(text.Substring(i, length));
                i += length - 1;
            }

            return characters;
        }
    }
}
