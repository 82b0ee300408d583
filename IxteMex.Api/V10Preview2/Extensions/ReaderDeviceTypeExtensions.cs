/*
 * Maps the card processor's reader device types onto the API's card-scan device types, one value
 * to one value, with Undefined for anything not listed.
 */
extern alias IxteMexApiV10;
using Brarovo.Framework.Common.CardProcessor;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using ReaderDeviceType = Brarovo.Framework.Common.CardProcessor.ReaderDeviceType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class ReaderDeviceTypeExtensions
	{
		#region Methods

		/// <summary>
		/// Converts third side <see cref="ReaderDeviceType"/> to <see cref="CardScanDeviceType"/>.
		/// </summary>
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
				// Any reader type without a case here, including new enum members, becomes
				// Undefined rather than throwing.
				default:
					return CardScanDeviceType.Undefined;
			}
		}
		#endregion
	}
}
