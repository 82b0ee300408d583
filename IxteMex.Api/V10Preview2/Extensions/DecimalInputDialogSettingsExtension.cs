/*
 * Builds decimal input dialog settings from extended input settings by copying the decimal
 * maximum, minimum and default values; null input yields null.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Common.Settings;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class DecimalInputDialogSettingsExtension
  {
    public static DecimalInputDialogSettings FromApi(this ExtendedInputDialogSettings settings)
    {
      if (settings != null)
        return new DecimalInputDialogSettings()
        {
          MaxValue = settings.MaxDecimalValue,
          MinValue = settings.MinDecimalValue,
          DefaultValue = settings.DefaultDecimalValue
        };
      return null;
    }
  }
}
