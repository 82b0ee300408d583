using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Brarovo.Framework.Common.Text
{
    /// <summary>A code page a printer can be switched to: its number and its name for the user.</summary>
    public sealed class EncodingMetadataLookup
    {
        private EncodingMetadataLookup(string codePageId, string nameInCurrentCodePage)
        {
            CodePageId = codePageId;
            NameInCurrentCodePage = nameInCurrentCodePage;
        }

        /// <summary>The number of the code page, as text ("866").</summary>
        public string CodePageId { get; }

        /// <summary>The name of the encoding as the system gives it in the current language.</summary>
        public string NameInCurrentCodePage { get; }

        /// <summary>The code pages of the system, by number.</summary>
        public static IReadOnlyList<EncodingMetadataLookup> GetSupportedEncodings()
        {
            return Encoding.GetEncodings()
                .OrderBy(info => info.CodePage)
                .Select(info => new EncodingMetadataLookup(info.CodePage.ToString(CultureInfo.InvariantCulture), info.DisplayName))
                .ToList();
        }

        /// <summary>
        /// The OEM (DOS) code page of the culture, which receipt printers use; for the invariant
        /// culture, or none, the given OEM code page of the system.
        /// </summary>
        public static string GetCodepageForCulture(CultureInfo culture, int oemCodePage)
        {
            var codePage = culture == null || culture.Equals(CultureInfo.InvariantCulture) ? oemCodePage : culture.TextInfo.OEMCodePage;
            return codePage.ToString(CultureInfo.InvariantCulture);
        }

        public override string ToString() => CodePageId + " " + NameInCurrentCodePage;
    }
}
