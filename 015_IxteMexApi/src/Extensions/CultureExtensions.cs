// ReSharper disable once CheckNamespace

namespace IxteMex.Api.Extensions
{
    using System.Globalization;

    using Brarovo.Common;

    internal static class CultureExtensions
    {
        /// <summary>
        /// Only GregorianArabicCulture is replaced, by the stock culture with the same name; other
        /// cultures pass through unchanged.
        /// </summary>
        internal static CultureInfo ToApi(this CultureInfo culture)
        {
            // конвертор всегда использует григорианский календарь, даже если на клиенте другой, поэтому преобразуем

            return culture is GregorianArabicCulture ? CultureInfo.GetCultureInfo(culture.Name) : culture;
        }
    }
}
