/*
 * Translates a card reader device type into the API's card scan device type. Each of the four
 * listed reader types has a fixed counterpart, and any other value maps to Undefined rather than
 * throwing.
 */
using IxteMex.Api.Data.Device;
using Brarovo.Framework.Common.CardProcessor;
using ReaderDeviceType = Brarovo.Framework.Common.CardProcessor.ReaderDeviceType;

namespace IxteMex.Api.V10.Extensions
{
	internal static class ReaderDeviceTypeExtensions
	{
		public static CardScanDeviceType ToApi(this ReaderDeviceType deviceType)
		{
			switch (deviceType)
			{
				case ReaderDeviceType.KeyboardPos:
					return CardScanDeviceType.Mandatory;
				case ReaderDeviceType.NativePos:
					return CardScanDeviceType.Optional;
				case ReaderDeviceType.BarcodeScanner:
					return CardScanDeviceType.Virtual;
				case ReaderDeviceType.WaiterLockPort:
					return CardScanDeviceType.CommonUsing;
				default:
					return CardScanDeviceType.Undefined;
			}
		}
	}
}
