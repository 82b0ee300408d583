/*
 * Converts a Brarovo address show-type settings object into the API settings type. The two flags
 * are copied as they are, and the show type is mapped by identity checks against the known Brarovo
 * instances.
 */
using IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V9Preview2.Extensions
{
    internal static class AddressShowTypeSettingsExtensions
    {
        public static Api.Data.Settings.AddressShowTypeSettings ToApiAddressShowTypeSettings(
            this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings)
        {
            // Stays Undefined when the source show type is none of the three instances checked
            // below.
            Api.Data.Settings.AddressShowType addressShowType = Api.Data.Settings.AddressShowType.Undefined;
            var showType = addressShowTypeSettings.AddressShowType;
            // ReferenceEquals tests object identity, so a separate object equal in value to CITY
            // would not match.
            if (ReferenceEquals(showType, Brarovo.Data.AddressShowType.CITY))
                addressShowType = Api.Data.Settings.AddressShowType.City;
            if (ReferenceEquals(showType, Brarovo.Data.AddressShowType.INTERNATIONAL))
                addressShowType = Api.Data.Settings.AddressShowType.International;
            if (ReferenceEquals(showType, Brarovo.Data.AddressShowType.NOPOSTCODE))
                addressShowType = Api.Data.Settings.AddressShowType.NoPostcode;
            return new Api.Data.Settings.AddressShowTypeSettings
            {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = addressShowType
            };
        }
    }
}
