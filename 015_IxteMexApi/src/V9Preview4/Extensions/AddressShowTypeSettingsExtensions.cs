/*
 * Converts a Brarovo.Data address display settings object into the IxteMex.Api settings type by
 * copying its two flags and mapping its display type one value at a time.
 */
using IxteMex.Api.Data.Settings;
using AddressShowType = IxteMex.Api.Data.Settings.AddressShowType;

namespace IxteMex.Api.V9Preview4.Extensions
{
	internal static class AddressShowTypeSettingsExtensions
	{
		public static AddressShowTypeSettings ToApiAddressShowTypeSettings(
			this Brarovo.Data.AddressShowTypeSettings addressShowTypeSettings)
		{
			// Unknown is the fallback, so any source value other than CITY, INTERNATIONAL or
			// NOPOSTCODE maps to Unknown.
			var addressShowType = AddressShowType.Unknown;

			if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.CITY)
			{
				addressShowType = AddressShowType.City;
			}

			if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.INTERNATIONAL)
			{
				addressShowType = AddressShowType.International;
			}
			
			if (addressShowTypeSettings.AddressShowType == Brarovo.Data.AddressShowType.NOPOSTCODE)
			{
				addressShowType = AddressShowType.NoPostcode;
			}

			// A new settings object is built on each call, and UseNewFormat and UseLiveSearch are
			// copied unchanged.
			return new AddressShowTypeSettings
			{
				UseNewFormat = addressShowTypeSettings.UseNewFormat,
				UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
				AddressShowType = addressShowType
			};
		}
	}
}
