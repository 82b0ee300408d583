using System;

namespace IxteMex.Api
{
    /// <summary>
    /// Checks of the values plug-ins hand to the host (the payment data contexts' rollback and
    /// custom data).
    /// </summary>
    internal static class ValidationExtensions
    {
        /// <summary>
        /// Throws when the string is null and null is not allowed, empty and empty is not allowed,
        /// or longer than maxLength.
        /// </summary>
        public static void ValidateString(this string value, int maxLength, bool allowNull, bool allowEmpty, string paramName)
        {
            if (value == null)
            {
                if (!allowNull)
                    throw new ArgumentNullException(paramName);
                return;
            }

            if (value.Length == 0 && !allowEmpty)
                throw new ArgumentException("The string must not be empty.", paramName);

            if (value.Length > maxLength)
                throw new ArgumentOutOfRangeException(paramName, value.Length, $"The string must not be longer than {maxLength} characters.");
        }
    }
}
