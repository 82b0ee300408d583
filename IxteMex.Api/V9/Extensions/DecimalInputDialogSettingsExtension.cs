/*
 * Turns API extended input dialog settings into decimal input settings by copying the max, min and
 * default decimal values, returning null for null input.
 */
extern alias IxteMexApiV9;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V9.Extensions {
    internal static class DecimalInputDialogSettingsExtension
    {
        public static DecimalInputDialogSettings FromApi(
            this IxteMexApiV9::IxteMex.Api.UI.ExtendedInputDialogSettings settings)
        {
            if (settings != null)
            {
                return new DecimalInputDialogSettings
                {
                  MaxValue = settings.MaxDecimalValue,
                  MinValue = settings.MinDecimalValue,
                  DefaultValue = settings.DefaultDecimalValue
                };
            }
            return null;
        }
    }
}
