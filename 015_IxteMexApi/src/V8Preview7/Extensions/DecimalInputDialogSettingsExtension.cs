/*
 * Converts an extended input dialog's decimal limits and default into DecimalInputDialogSettings.
 */
using IxteMex.Api.UI;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V8Preview7.Extensions {
    internal static class DecimalInputDialogSettingsExtension {
        public static DecimalInputDialogSettings FromApi(this ExtendedInputDialogSettings settings) {
            // A null input yields null rather than settings with empty bounds.
            if (settings != null) {
                return new DecimalInputDialogSettings{
                    MaxValue = settings.MaxDecimalValue,
                    MinValue = settings.MinDecimalValue,
                    DefaultValue = settings.DefaultDecimalValue
                };
            }
            return null;
        }
    }
}
