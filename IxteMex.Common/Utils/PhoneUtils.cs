/*
 * Phone number helpers: builds the identity form as "+", then the country code, then the digits,
 * and recognises country code 7.
 */
using System;
using System.Linq;

namespace IxteMex.Common.Utils
{
    public static class PhoneUtils
    {
        public const int RussianPhoneNumberLength = 10;

        public static string FormatPhoneNumberForIdentity(
            string countryCode, string phoneNumber)
        {
            if (phoneNumber == null)
                throw new ArgumentNullException(nameof(phoneNumber));
            // An empty number passes this check, and countryCode is not validated; ("7", "123")
            // gives "+7123".
            if (!phoneNumber.All(char.IsDigit))
                throw new ArgumentOutOfRangeException(nameof(phoneNumber), phoneNumber,
                    "Only digits allowed.");

            return "+" + countryCode + phoneNumber;
        }

        public static bool IsRussianCountryCode(string countryCode)
        {
            return countryCode == "7";
        }
    }
}
