using System;
using System.Globalization;
using System.Linq;
using PhoneNumbers;

namespace Brarovo.Framework.Common.Phone
{
    /// <summary>
    /// Phone numbers checked and written in the international form "+" country code and number
    /// (E.164), by the numbering plans of libphonenumber. A number without a country code belongs to
    /// the country of <c>countryPhoneCode</c>, else to the country of the culture; one without its
    /// city code gets <c>cityPhoneCode</c> in front.
    /// </summary>
    public static class PhoneUtils
    {
        private const string UnknownRegion = "ZZ";
        private const int FakeNumberLength = 10;

        private static readonly PhoneNumberUtil Util = PhoneNumberUtil.GetInstance();

        /// <summary>The number in the international form, or null when it is not a valid phone number.</summary>
        public static string TryNormalize(string phone, string cultureName, string cityPhoneCode = null, string countryPhoneCode = null)
        {
            var number = TryParse(phone, GetRegion(cultureName, countryPhoneCode), cityPhoneCode);
            return number == null ? null : Util.Format(number, PhoneNumberFormat.E164);
        }

        /// <summary>
        /// The number in the international form; a number that is not valid (a short or unknown one)
        /// comes back with only its digits and a leading "+" if it had one.
        /// </summary>
        public static string Normalize(string phone, string cultureName, string cityPhoneCode = null, string countryPhoneCode = null)
        {
            return TryNormalize(phone, cultureName, cityPhoneCode, countryPhoneCode) ?? Clean(phone);
        }

        /// <summary>
        /// A number being typed, as far as it goes, in the international form with the country code
        /// of the culture in front when it has none; text that cannot be read as a number is given
        /// back as it is.
        /// </summary>
        public static string TryNormalizeUncompletedPhone(string phone, string cultureName)
        {
            if (string.IsNullOrWhiteSpace(phone))
                return phone;
            try
            {
                return Util.Format(Util.Parse(phone, GetRegion(cultureName, null)), PhoneNumberFormat.E164);
            }
            catch (NumberParseException)
            {
                return phone;
            }
        }

        /// <summary>
        /// True when the text looks like a phone number: a full one, one without its country code or
        /// a short one, that is 3 to 15 digits with an optional leading "+" and separators.
        /// </summary>
        public static bool IsMatchFullOrWithoutCountryCodeOrShortNumber(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;
            var cleaned = Clean(text);
            var digits = cleaned.StartsWith("+", StringComparison.Ordinal) ? cleaned.Substring(1) : cleaned;
            return digits.Length >= 3 && digits.Length <= 15 && digits.All(char.IsDigit);
        }

        /// <summary>
        /// The number as <see cref="Normalize"/> writes it, with "+" and the country code of
        /// <paramref name="countryPhoneCode"/> replaced by <paramref name="countryCodeReplacement"/>
        /// (the prefix a telephone exchange dials instead).
        /// </summary>
        public static string NormalizeWithCountryCodeReplacement(string phone, string cultureName, string cityPhoneCode, string countryPhoneCode, string countryCodeReplacement)
        {
            var normalized = Normalize(phone, cultureName, cityPhoneCode, countryPhoneCode);
            var countryPrefix = "+" + countryPhoneCode;
            return !string.IsNullOrEmpty(countryPhoneCode) && normalized.StartsWith(countryPrefix, StringComparison.Ordinal)
                ? countryCodeReplacement + normalized.Substring(countryPrefix.Length)
                : normalized;
        }

        public static bool Validate(string phone, string cultureName, string cityPhoneCode = null, string countryPhoneCode = null)
        {
            return phone == GetFakePhoneNumber(countryPhoneCode) || TryNormalize(phone, cultureName, cityPhoneCode, countryPhoneCode) != null;
        }

        /// <summary>True when the phone is a valid number written with its country code.</summary>
        public static bool IsMatch(this string phone) => TryParse(phone, UnknownRegion, null) != null;

        /// <summary>A number with its country code written for reading ("+7 900 123-45-67"); any other text is given back as it is.</summary>
        public static string ConvertToInternationalFormat(this string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
                return phone;
            var text = phone.Trim();
            var number = TryParse(text.StartsWith("+", StringComparison.Ordinal) ? text : "+" + text, UnknownRegion, null);
            return number == null ? phone : Util.Format(number, PhoneNumberFormat.INTERNATIONAL);
        }

        /// <summary>The placeholder number of a country: its code and zeros; only <see cref="Validate"/> takes it.</summary>
        public static string GetFakePhoneNumber(string countryPhoneCode)
        {
            return "+" + countryPhoneCode + new string('0', FakeNumberLength);
        }

        /// <summary>The text without spaces, dashes, dots and brackets.</summary>
        private static string Clean(string phone)
        {
            return phone == null ? null : new string(phone.Where(c => !char.IsWhiteSpace(c) && c != '-' && c != '.' && c != '(' && c != ')').ToArray());
        }

        private static PhoneNumber TryParse(string phone, string region, string cityPhoneCode)
        {
            if (string.IsNullOrWhiteSpace(phone))
                return null;
            var number = TryParseValid(phone, region);
            if (number == null && !string.IsNullOrEmpty(cityPhoneCode) && !phone.TrimStart().StartsWith("+", StringComparison.Ordinal))
                number = TryParseValid(cityPhoneCode + phone, region);
            return number;
        }

        private static PhoneNumber TryParseValid(string phone, string region)
        {
            try
            {
                var number = Util.Parse(phone, region);
                return Util.IsValidNumber(number) ? number : null;
            }
            catch (NumberParseException)
            {
                return null;
            }
        }

        /// <summary>The region of the country code when it is known, else the region of the culture.</summary>
        private static string GetRegion(string cultureName, string countryPhoneCode)
        {
            if (int.TryParse(countryPhoneCode, NumberStyles.None, CultureInfo.InvariantCulture, out var countryCode))
            {
                var region = Util.GetRegionCodeForCountryCode(countryCode);
                if (region != UnknownRegion)
                    return region;
            }
            try
            {
                var culture = CultureInfo.GetCultureInfo(cultureName ?? string.Empty);
                return culture.IsNeutralCulture || culture.Equals(CultureInfo.InvariantCulture)
                    ? UnknownRegion
                    : new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return UnknownRegion;
            }
        }
    }
}
