/*
 * Gives three card-reader enums a ConvertToString extension. Each one forwards to the static
 * Convert of its matching value converter, so the text matches what those converters produce.
 */
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.ValueConverters;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
	public static class ReaderDeviceEnumExtensions
	{
		public static string ConvertToString(this ReaderDeviceType type)
		{
			return ReaderDeviceTypeToStringConverter.Convert(type);
		}

		public static string ConvertToString(this ReaderDeviceSetupMethod type)
		{
			return ReaderDeviceSetupMethodToStringConverter.Convert(type);
		}

		public static string ConvertToString(this ReaderDeviceCaseConversion caseConversion)
		{
			return ReaderDeviceCaseConversionToStringConverter.Convert(caseConversion);
		}
	}
}
