/*
 * Converts V6 API device types to the host DeviceType through a fixed lookup table that the static
 * constructor builds once.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V6.Extensions
{
	static partial class DeviceTypeExtensions
	{
		/// <summary>
		/// The table has eight entries, one for each listed API device type, and nothing changes it
		/// after the static constructor fills it.
		/// </summary>
		private static readonly Dictionary<IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType, DeviceType> ApiDeviceTypeToBrarovoDeviceType;

		static DeviceTypeExtensions()
		{
			ApiDeviceTypeToBrarovoDeviceType = new Dictionary<IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType, DeviceType>
			{
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.CashRegister, DeviceType.CASH_REGISTER },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.Camera, DeviceType.CAMERA_DEVICE },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.CardProcessing, DeviceType.CARD_PROCESSING },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.CashDrawer, DeviceType.CASH_DRAWER_DEVICE },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.CustomerDisplay, DeviceType.CUSTOMER_DISPLAY },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.PowerDevice, DeviceType.POWER_DEVICE },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.Printer, DeviceType.PRINTER_DEVICE },
				{ IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType.Scale, DeviceType.SCALE_DEVICE },
			};
		}

		public static DeviceType ToBrarovoDeviceType(this IxteMexApiV6::IxteMex.Api.Data.Device.DeviceType deviceType)
		{
			// The indexer throws KeyNotFoundException for any value that is not in the table, such
			// as an integer cast to the enum outside its eight listed members.
			return ApiDeviceTypeToBrarovoDeviceType[deviceType];
		}
	}
}
