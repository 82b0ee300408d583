extern alias IxteMexApiV10;
using System;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Argument checks and trace texts of the version's wrappers and edit actions.
    /// </summary>
    internal static class ObjectExtensions
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> naming the argument when it is null.
        /// </summary>
        public static void AssertArgumentNotNull<T>(this T argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        /// <summary>
        /// The value's text, or null for a null value (an empty nullable, a missing object).
        /// </summary>
        public static string ToStringOrNull<T>(this T value)
        {
            return value == null ? null : value.ToString();
        }
    }
}
