/*
 * Converts a server address display setting into the API's settings object by translating its show
 * type value by value and copying the new-format and live-search flags across.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10Preview1.Extensions {
	using IxteMexApiV10Preview1::IxteMex.Api;
    
    static class AddressShowTypeSettingsExtensions {
        
        public static AddressShowTypeSettings ToApiAddressShowTypeSettings(this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings) {
            // Starts at NOPOSTCODE, so a server show type that none of the checks below matches
            // still maps to NOPOSTCODE.
            AddressShowType api = AddressShowType.NOPOSTCODE;
            var serverAddressShowType = addressShowTypeSettings.AddressShowType;
            if (serverAddressShowType == Brarovo.Data.AddressShowType.CITY) {
                api = AddressShowType.CITY;
            }

            if (serverAddressShowType == Brarovo.Data.AddressShowType.INTERNATIONAL) {
                api = AddressShowType.INTERNATIONAL;
            }

            if (serverAddressShowType == Brarovo.Data.AddressShowType.NOPOSTCODE) {
                api = AddressShowType.NOPOSTCODE;
            }

            // Builds a new API object on each call rather than changing the server settings passed
            // in.
            var setting = new AddressShowTypeSettings();
            setting.UseNewFormat = addressShowTypeSettings.UseNewFormat;
            setting.UseLiveSearch = addressShowTypeSettings.UseLiveSearch;
            setting.AddressShowType = api;
            return setting;
        }
    }
}
