/*
 * Converts Brarovo address display settings into the V10 API settings type, copying both boolean
 * flags and translating the show-type enum value by value.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10Preview2.Extensions {
    using IxteMexApiV10::IxteMex.Api;
    internal static class AddressShowTypeSettingsExtensions {
        /// <summary>
        /// A null argument throws NullReferenceException when its first property is read.
        /// </summary>
        public static AddressShowTypeSettings ToApiAddressShowTypeSettings(this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings) {
            // Starts as LEGACY, so any Brarovo value other than CITY, INTERNATIONAL or NOPOSTCODE
            // maps to LEGACY.
            var showType = AddressShowType.LEGACY;
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.CITY)
                showType = AddressShowType.CITY;
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.INTERNATIONAL)
                showType = AddressShowType.INTERNATIONAL;
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.NOPOSTCODE)
                showType = AddressShowType.NOPOSTCODE;
            return new AddressShowTypeSettings {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = showType,
            };
        }

    }
}
