/*
 * Converts a data-layer address display setting into the API's settings object. The display type
 * is mapped value by value, any unmatched value falls back to LEGACY, and the two flags are copied
 * unchanged.
 */
namespace IxteMex.Api.V9Preview3.Extensions
{
    internal static class AddressShowTypeSettingsExtensions
    {
        public static Data.Settings.AddressShowTypeSettings ToApiAddressShowTypeSettings(this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings)
        {
            // Fallback for any data value not matched by the three checks below; a data value
            // other than CITY, INTERNATIONAL or NOPOSTCODE becomes API LEGACY.
            var addressShowType = Data.Settings.AddressShowType.LEGACY;

            var dataAddressType = addressShowTypeSettings.AddressShowType;
            if (dataAddressType == Brarovo.Data.AddressShowType.CITY)
            {
                addressShowType = Data.Settings.AddressShowType.CITY;
            }
            if (dataAddressType == Brarovo.Data.AddressShowType.INTERNATIONAL)
            {
                addressShowType = Data.Settings.AddressShowType.INTERNATIONAL;
            }
            if (dataAddressType == Brarovo.Data.AddressShowType.NOPOSTCODE)
            {
                addressShowType = Data.Settings.AddressShowType.NOPOSTCODE;
            }

            // A new API object is built rather than reusing the data one.
            return new Data.Settings.AddressShowTypeSettings()
            {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = addressShowType
            };
        }
    }
}
