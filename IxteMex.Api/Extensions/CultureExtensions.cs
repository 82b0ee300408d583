/*
 * Swaps a GregorianArabicCulture for the standard culture of the same name before the culture is
 * passed on, and returns any other culture unchanged.
 */
using System.Globalization;

using Brarovo.Common;

namespace IxteMex.Api.Extensions
{
    internal static class CultureExtensions
    {
        internal static CultureInfo ToApi(this CultureInfo culture) => culture is GregorianArabicCulture
            ? CultureInfo.GetCultureInfo(culture.Name)
            : culture;
    }
}
