/*
 * Converts number-setting kinds between the external enum and the V10 API enum, in both
 * directions. It uses two static dictionaries that are mirror images of each other. Both
 * directions cover only AMOUNT, INTEGER and DECIMAL.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using BrarovoDeviceNumberSettingKind = IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceNumberSettingKind;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	public static class DeviceNumberSettingKindExtensions
	{
		/// <summary>
		/// Forward table: each external kind maps to the API kind of the same name.
		/// </summary>
		private static readonly IDictionary<ExternalDeviceNumberSettingKind, BrarovoDeviceNumberSettingKind> ToApiDictionary = new Dictionary<ExternalDeviceNumberSettingKind, BrarovoDeviceNumberSettingKind>
		{
			[ExternalDeviceNumberSettingKind.AMOUNT] = BrarovoDeviceNumberSettingKind.AMOUNT,
			[ExternalDeviceNumberSettingKind.INTEGER] = BrarovoDeviceNumberSettingKind.INTEGER,
			[ExternalDeviceNumberSettingKind.DECIMAL] = BrarovoDeviceNumberSettingKind.DECIMAL
		};

		/// <summary>
		/// Reverse table. Adding a kind to one dictionary but not the other makes the round trip
		/// fail with KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<BrarovoDeviceNumberSettingKind, ExternalDeviceNumberSettingKind> ToBrarovoDictionary = new Dictionary<BrarovoDeviceNumberSettingKind, ExternalDeviceNumberSettingKind>
		{
			[BrarovoDeviceNumberSettingKind.AMOUNT] = ExternalDeviceNumberSettingKind.AMOUNT,
			[BrarovoDeviceNumberSettingKind.INTEGER] = ExternalDeviceNumberSettingKind.INTEGER,
			[BrarovoDeviceNumberSettingKind.DECIMAL] = ExternalDeviceNumberSettingKind.DECIMAL
		};

		/// <exception cref="ArgumentNullException"><paramref name="kind"/> is <see langword="null" />.</exception>
		public static BrarovoDeviceNumberSettingKind ConvertToApi(this ExternalDeviceNumberSettingKind kind)
		{
			// A lookup miss throws KeyNotFoundException from the dictionary indexer.
			return ToApiDictionary[kind];
		}

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="BrarovoDeviceNumberSettingKind"/> enum.</exception>
		public static ExternalDeviceNumberSettingKind ConvertToBrarovo(this BrarovoDeviceNumberSettingKind kind)
		{
			// Looks the value up in the reverse table. For example, API DECIMAL returns external
			// DECIMAL, while an unlisted value throws KeyNotFoundException.
			return ToBrarovoDictionary[kind];
		}
	}
}
