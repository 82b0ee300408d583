/*
 * Converts a data-layer address display setting into a new API settings object, mapping the
 * display type by explicit comparisons and copying the two boolean flags unchanged.
 */
namespace IxteMex.Api.V9Preview7.Extensions {
    using Brarovo.Data;

    using ApiSettings = IxteMex.Api.Data.Settings;
    internal static class AddressShowTypeSettingsExtensions {

        public static ApiSettings.AddressShowTypeSettings ToApiAddressShowTypeSettings(
            this AddressShowTypeSettings addressShowTypeSettings) {

            // Starts as NoValue, so any source value other than CITY, INTERNATIONAL or NOPOSTCODE
            // maps to NoValue.
            var addressShowType = ApiSettings.AddressShowType.NoValue;
            if (addressShowTypeSettings.AddressShowType == AddressShowType.CITY)
                addressShowType = ApiSettings.AddressShowType.City;
            if (addressShowTypeSettings.AddressShowType == AddressShowType.INTERNATIONAL)
                addressShowType = ApiSettings.AddressShowType.International;
            if (addressShowTypeSettings.AddressShowType == AddressShowType.NOPOSTCODE)
                addressShowType = ApiSettings.AddressShowType.NoPostCode;
            
            // Builds a fresh object on each call and leaves the source unchanged.
            return new ApiSettings.AddressShowTypeSettings {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = addressShowType
            };
        }
    }
}
