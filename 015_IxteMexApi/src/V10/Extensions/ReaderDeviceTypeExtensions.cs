using IxteMex.Api.Data.Device;
using Brarovo.Framework.Common.CardProcessor;
using ReaderDeviceType = IxteMex.Api.Data.Device.ReaderDeviceType;

namespace IxteMex.Api.V10.Extensions
{
	internal static class ReaderDeviceTypeExtensions
	{
		public static CardScanDeviceType ToApi(this ReaderDeviceType deviceType)
		{
			switch (deviceType)
			{
				case ReaderDeviceType.Mandatory:
					return CardScanDeviceType.Mandatory;
				case ReaderDeviceType.Optional:
					return CardScanDeviceType.Optional;
				case ReaderDeviceType.Virtual:
					return CardScanDeviceType.Virtual;
				case ReaderDeviceType.CommonUsing:
					return CardScanDeviceType.CommonUsing;
				default:
					// Unmapped device types become Undefined instead of throwing, unlike the
					// permission mode mapping.
					return CardScanDeviceType.Undefined;
			}
		}
	}
}
