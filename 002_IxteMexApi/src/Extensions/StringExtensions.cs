using System.Globalization;

namespace IxteMex.Api.Extensions
{
    internal static class StringExtensions
    {
        /// <summary>
        /// string.Format with the invariant culture:
        /// the operation services' trace lines ("Start method … ({3})") read the same on every
        /// terminal.
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
