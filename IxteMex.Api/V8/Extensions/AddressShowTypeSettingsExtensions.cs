/*
 * Converts a Brarovo address display settings object into the API V8 AddressShowTypeSettings. The
 * two flags are copied as they are, and only the display type is translated value by value.
 */
extern alias IxteMexApiV8;
using IxteMexApiV8::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V8.Extensions
{
    static class AddressShowTypeSettingsExtensions
    {
        /// <summary>
        /// A null argument throws NullReferenceException at the first property read.
        /// </summary>
        public static AddressShowTypeSettings ToApiAddressShowTypeSettings(this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings)
        {
            // NONE is the default and stays unless one of the three named source values matches,
            // so any other source value maps to NONE.
            var addressShowType = AddressShowType.NONE;
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.CITY)
            {
                addressShowType = AddressShowType.CITY;
            }
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.INTERNATIONAL)
            {
                addressShowType = AddressShowType.INTERNATIONAL;
            }
            if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.NOPOSTCODE)
            {
                addressShowType = AddressShowType.NOPOSTCODE;
            }
            // UseNewFormat and UseLiveSearch are passed through unchanged.
            var result = new AddressShowTypeSettings
            {
                UseNewFormat = addressShowTypeSettings.UseNewFormat,
                UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
                AddressShowType = addressShowType
            };
            return result;
        }
    }
}
