/*
 * Converts the host's address display settings into the API's AddressShowTypeSettings. The two
 * format flags are copied as they are, and the display type is mapped by value.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V9.Extensions
{
    internal static class AddressShowTypeSettingsExtensions
    {
        public static AddressShowTypeSettings ToApiAddressShowTypeSettings(this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings)
        {
            // REMOVE is the fallback. Each check below compares the same source value, so at most
            // one matches. Any source value other than CITY, INTERNATIONAL or NOPOSTCODE ends up
            // as REMOVE.
            var showType = AddressShowType.REMOVE;
            var sourceShowType = addressShowTypeSettings.AddressShowType;
            if (sourceShowType == Brarovo.Data.AddressShowType.CITY)
                showType = AddressShowType.CITY;
            if (sourceShowType == Brarovo.Data.AddressShowType.INTERNATIONAL)
                showType = AddressShowType.INTERNATIONAL;
            if (sourceShowType == Brarovo.Data.AddressShowType.NOPOSTCODE)
                showType = AddressShowType.NOPOSTCODE;
            return new AddressShowTypeSettings()
            {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = showType
            };
        }
    }
}
