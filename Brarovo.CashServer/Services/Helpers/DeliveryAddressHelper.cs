/*
 * Reads the license and the configuration to choose address rules: whether the UAE addressing
 * system applies, the house and flat length limits, and which address entry mode is on.
 */
using System;
using System.Runtime.CompilerServices;

using Brarovo.Data;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class DeliveryAddressHelper
	{
		/// <summary>
		/// Evaluated on each access, so every call reads the current factory instance.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		/// <summary>
		/// Проверка наличия регионального функционала для ОАЭ<br />
		/// и отсутствия модуля лицензии с кодом <see cref="Licensing.Core.ModuleCode.WORLD_ADDRESSES"/>.
		/// </summary>
		public static bool IsUaeAddressingSystem()
		{
			var usesRegionFeature = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UAE_ADDRESSING_SYSTEM);
			var usesWorldAddressModule = Services.License.IsModulePresent(21112301);
			return usesRegionFeature && !usesWorldAddressModule;
		}

		public static int MaxHouseLength()
		{
			// The UAE system allows houses of 500 characters against 10 otherwise; for flats, 100
			// against 10.
			return IsUaeAddressingSystem() ? 500 : 10;
		}

		public static int MaxFlatLength()
		{
			return IsUaeAddressingSystem() ? 100 : 10;
		}

		public static bool IsEmptyOrDefaultStreetId(Guid streetId)
		{
			// Both the empty GUID and the predefined empty-street id count as no street.
			return streetId == Guid.Empty || streetId == PredefinedGuids.EMPTY_STREET_ID.Id;
		}

		public static bool IsAddressSettingsCity()
		{
			var addressSettings = Services.Config.CorporatedProps.AddressShowTypeSettings;
			// && binds tighter than ||, so the module check alone makes this true, whatever the
			// format settings are.
			return addressSettings.UseNewFormat && addressSettings.AddressShowType == AddressShowType.CITY ||
			       Services.License.IsModulePresent(21112301);
		}

		public static bool IsAddressSettingsLookup()
		{
			var addressSettings = Services.Config.CorporatedProps.AddressShowTypeSettings;
			// Live search counts only when the new format is enabled.
			return addressSettings.UseNewFormat && addressSettings.UseLiveSearch;
		}
	}
}
