/*
 * Converts a Brarovo.Data address display setting into a new V10 API settings object, copying both
 * boolean flags and mapping the show-type enum by name.
 */
using dataV10 = IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10.Extensions
{
	using IxteMex.Api.Data.Settings;

	internal static class AddressShowTypeSettingsExtensions
    {
        public static AddressShowTypeSettings ToApiAddressShowTypeSettings(
		    this global::Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings
		)
        {
			// Stays UNKNOWN unless the source is CITY, INTERNATIONAL or NOPOSTCODE; any other
			// source value, including ones added later, maps to UNKNOWN.
			dataV10.AddressShowType addressShowType = dataV10.AddressShowType.UNKNOWN;
	        // The argument must not be null, since reading this property from a null reference
	        // throws.
	        global::Brarovo.Data.AddressShowType radioButton = addressShowTypeSettings.AddressShowType;
	        if (radioButton == global::Brarovo.Data.AddressShowType.CITY)
	        {
		        addressShowType = dataV10.AddressShowType.CITY;
	        }
	        if (radioButton == global::Brarovo.Data.AddressShowType.INTERNATIONAL)
	        {
		        addressShowType = dataV10.AddressShowType.INTERNATIONAL;
	        }
	        if (radioButton == global::Brarovo.Data.AddressShowType.NOPOSTCODE)
	        {
		        addressShowType = dataV10.AddressShowType.NOPOSTCODE;
	        }

	        // A fresh object is built, so the source settings are never modified.
	        var newSettings = new AddressShowTypeSettings();

	        newSettings.UseNewFormat = addressShowTypeSettings.UseNewFormat;
	        newSettings.UseLiveSearch = addressShowTypeSettings.UseLiveSearch;
	        newSettings.AddressShowType = addressShowType;

	        return newSettings;
        }
    }
}
