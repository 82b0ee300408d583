/*
 * Maps a server card reader device type to the API card scan device type, with one named reader
 * type for each API value.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class ReaderDeviceTypeExtensions
    {
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType ToApi(this ReaderDeviceType deviceType)
        {
            switch (deviceType)
            {
                case ReaderDeviceType.KeyboardPos:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType.Mandatory;
                case ReaderDeviceType.NativePos:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType.Optional;
                case ReaderDeviceType.BarcodeScanner:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType.Virtual;
                case ReaderDeviceType.WaiterLockPort:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType.CommonUsing;
                // Any reader type not listed here, including ones added later, maps to Undefined
                // rather than throwing.
                default:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScanDeviceType.Undefined;
            }
        }
    }
}
