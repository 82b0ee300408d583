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
                    return IxteMex.Api.Data.Device.CardScanDeviceType.Mandatory;
                case ReaderDeviceType.DIRECT_CONNECTION:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.Optional;
                case ReaderDeviceType.JAVA_SERVICE:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.Virtual;
                case ReaderDeviceType.HID_KEYBOARD:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.CommonUsing;
                default:
                    return IxteMex.Api.Data.Device.CardScanDeviceType.Undefined;
            }
        }
    }
}
