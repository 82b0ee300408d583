/*
 * Converts a data-layer address display settings object into the API's own settings type. The enum
 * is mapped by comparing each known member by name rather than by numeric value, and the two
 * boolean flags are copied unchanged.
 */
using IxteMex.Api.Data.Settings;
using DataAddressShowType = Brarovo.Data.AddressShowType;
using DataAddressShowTypeSettings = Brarovo.Data.AddressShowTypeSettings;

namespace IxteMex.Api.V9Preview6.Extensions {
  internal static class AddressShowTypeSettingsExtensions {
    public static AddressShowTypeSettings ToApiAddressShowTypeSettings(this DataAddressShowTypeSettings addressShowTypeSettings) {
      // Starts at None so that any data value other than CITY, INTERNATIONAL or NOPOSTCODE maps to
      // None.
      var newAddressShowType = AddressShowType.None;
      var oldAddressShowType = addressShowTypeSettings.AddressShowType;
      // The checks are separate ifs, but only one equality can hold, so at most one assignment
      // runs.
      if (oldAddressShowType == DataAddressShowType.CITY)
        newAddressShowType = AddressShowType.City;
      if (oldAddressShowType == DataAddressShowType.INTERNATIONAL)
        newAddressShowType = AddressShowType.International;
      if (oldAddressShowType == DataAddressShowType.NOPOSTCODE)
        newAddressShowType = AddressShowType.NoPostcode;
      // UseNewFormat and UseLiveSearch pass through as they are. Only the show type is translated.
      return new AddressShowTypeSettings {
        UseNewFormat = addressShowTypeSettings.UseNewFormat,
        UseLiveSearch = addressShowTypeSettings.UseLiveSearch,
        AddressShowType = newAddressShowType
      };
    }
  }
}
