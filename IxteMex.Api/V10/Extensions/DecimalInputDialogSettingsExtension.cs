/*
 * Copies the decimal maximum, minimum and default values from extended input dialog settings into
 * decimal dialog settings; null settings give null.
 */
using IxteMex.Api.UI;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V10.Extensions
{
	internal static class DecimalInputDialogSettingsExtension
	{
		public static DecimalInputDialogSettings FromApi(this ExtendedInputDialogSettings settings)
		{
			return settings == null ? null : new DecimalInputDialogSettings
			{
				MaxValue = settings.MaxDecimalValue,
				MinValue = settings.MinDecimalValue,
				DefaultValue = settings.DefaultDecimalValue,
			};
		}
	}
}
