using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    public static class UriNormalizer
    {
        /// <summary>
        /// An absolute address made of what a user typed: trimmed, with <paramref name="defaultScheme"/>
        /// when it names no scheme. An address that is not one, or whose scheme is not among
        /// <paramref name="allowedSchemes"/>, throws.
        /// </summary>
        public static string NormalizeUrl(string url, string defaultScheme, IEnumerable<string> allowedSchemes)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));
            var text = url.Trim();
            if (text.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal) < 0)
                text = defaultScheme + Uri.SchemeDelimiter + text;
            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri))
                throw new UriFormatException("'" + url + "' is not a valid address.");
            if (allowedSchemes != null && !allowedSchemes.Contains(uri.Scheme, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException("The scheme '" + uri.Scheme + "' is not allowed in '" + url + "'.", nameof(url));
            return uri.ToString();
        }
    }
}
