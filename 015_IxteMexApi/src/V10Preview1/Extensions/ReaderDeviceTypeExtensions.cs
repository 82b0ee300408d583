using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Api.V10Preview1.Extensions
{
    internal static class ReaderDeviceTypeExtensions
    {
        /// <summary>
        /// Reader kinds with no API equivalent map to OTHER instead of throwing, so new server
        /// kinds do not break callers.
        /// </summary>
        public static IxteMex.Api.Data.Device.CardScanDeviceType ToApi(this ReaderDeviceType deviceType)
        {
            switch (deviceType)
            {
                case ReaderDeviceType.KEYBOARD:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.KEYBOARD;
                case ReaderDeviceType.DIRECT_CONNECTION:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.DIRECT_CONNECTION;
                case ReaderDeviceType.JAVA_SERVICE:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.JAVA_SERVICE;
                case ReaderDeviceType.HID_KEYBOARD:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.HID_KEYBOARD;
                default:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.OTHER;
            }
        }
    }
}
