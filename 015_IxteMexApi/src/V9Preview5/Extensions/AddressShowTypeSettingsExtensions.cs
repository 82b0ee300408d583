/*
 * Converts an address display settings object into the API settings type: the two boolean flags
 * are copied unchanged and the display type is translated value by value, with a fallback default.
 */
using Brarovo.Data;
using ApiAddressShowTypeSettings = IxteMex.Api.Data.Settings.AddressShowTypeSettings;

namespace IxteMex.Api.V9Preview5.Extensions
{
	static class AddressShowTypeSettingsExtensions
	{
		public static ApiAddressShowTypeSettings ToApiAddressShowTypeSettings(this AddressShowTypeSettings addressShowTypeSettings)
		{
			// NoPostcode is the default, so any display type that matches none of the three checks
			// below, such as a value added to the enum later, also maps to NoPostcode.
			var type = Front.Api.Data.Settings.AddressShowType.NoPostcode;
			if (addressShowTypeSettings.AddressShowType == AddressShowType.CITY)
			{
				type = Front.Api.Data.Settings.AddressShowType.City;
			}

			if (addressShowTypeSettings.AddressShowType == AddressShowType.INTERNATIONAL)
			{
				type = Front.Api.Data.Settings.AddressShowType.International;
			}

			if (addressShowTypeSettings.AddressShowType == AddressShowType.NOPOSTCODE)
			{
				type = Front.Api.Data.Settings.AddressShowType.NoPostcode;
			}

			return new ApiAddressShowTypeSettings
			{
				UseNewFormat = addressShowTypeSettings.UseNewFormat,
				UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
				AddressShowType = type
			};
		}
	}
}
