/*
 * Maps the external device number setting kind between the cash server and the API, in both
 * directions. Two hand-written static dictionaries each pair AMOUNT, INTEGER and DECIMAL with the
 * matching name on the other side.
 */
extern alias IxteMexApiV7;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using System.Collections.Generic;

namespace IxteMex.Api.V7.Extensions
{
	public static class DeviceNumberSettingKindExtensions
	{
		private static readonly Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> ToApiDictionary = new Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, DeviceNumberSettingKind>
		{
			{
				Brarovo.Data.ExternalDeviceNumberSettingKind.AMOUNT,
				DeviceNumberSettingKind.AMOUNT
			},
			{
				Brarovo.Data.ExternalDeviceNumberSettingKind.INTEGER,
				DeviceNumberSettingKind.INTEGER
			},
			{
				Brarovo.Data.ExternalDeviceNumberSettingKind.DECIMAL,
				DeviceNumberSettingKind.DECIMAL
			}
		};

		/// <summary>
		/// This table is kept by hand apart from the one above, so a new kind must be added to both
		/// for conversions to round-trip.
		/// </summary>
		private static readonly Dictionary<DeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind> ToBrarovoDictionary = new Dictionary<DeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind>
		{
			{
				DeviceNumberSettingKind.AMOUNT,
				Brarovo.Data.ExternalDeviceNumberSettingKind.AMOUNT
			},
			{
				DeviceNumberSettingKind.INTEGER,
				Brarovo.Data.ExternalDeviceNumberSettingKind.INTEGER
			},
			{
				DeviceNumberSettingKind.DECIMAL,
				Brarovo.Data.ExternalDeviceNumberSettingKind.DECIMAL
			}
		};

		public static DeviceNumberSettingKind ConvertToApi(this Brarovo.Data.ExternalDeviceNumberSettingKind kind)
		{
			// An unlisted kind throws KeyNotFoundException from the dictionary indexer.
			return ToApiDictionary[kind];
		}

		public static Brarovo.Data.ExternalDeviceNumberSettingKind ConvertToBrarovo(this DeviceNumberSettingKind kind)
		{
			// The reverse lookup fails the same way, with KeyNotFoundException, for any API kind
			// not in the table.
			return ToBrarovoDictionary[kind];
		}
	}
}
