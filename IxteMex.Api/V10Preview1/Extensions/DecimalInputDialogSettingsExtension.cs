/*
 * Builds decimal input dialog settings from extended input dialog settings, taking only the
 * decimal maximum, minimum and default values.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Common;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static class DecimalInputDialogSettingsExtension
    {
        public static DecimalInputDialogSettings FromApi(this ExtendedInputDialogSettings settings)
        {
            if (settings != null)
                return new DecimalInputDialogSettings()
                {
                    MaxValue = settings.MaxDecimalValue,
                    MinValue = settings.MinDecimalValue,
                    DefaultValue = settings.DefaultDecimalValue,
                };
            // Null settings give null rather than an empty settings object, so callers must handle
            // that case.
            return null;
        }
    }
}
