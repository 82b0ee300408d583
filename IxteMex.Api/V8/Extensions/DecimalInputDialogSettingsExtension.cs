/*
 * Turns the API's extended input dialog settings into decimal input dialog settings by copying the
 * maximum, minimum and default decimal values, and a null input returns null.
 */
extern alias IxteMexApiV8;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V8.Extensions
{
    internal static class DecimalInputDialogSettingsExtension
    {
        // ReSharper disable once UnusedMember.Global
        public static DecimalInputDialogSettings FromApi(this ExtendedInputDialogSettings settings)
        {
            return settings != null ? new DecimalInputDialogSettings
            {
                MaxValue = settings.MaxDecimalValue,
                MinValue = settings.MinDecimalValue,
                DefaultValue = settings.DefaultDecimalValue,
            } : null;
        }
    }
}
