/*
 * Nine money display formats: a settings-defined one and combinations of currency display, numbers
 * only, fractional part and integer rounding.
 */
namespace IxteMex.Common.ValueConverters {
    public enum MoneyDisplayFormat {
        SettingsDefined,
        CurrencyRequired,
        NumbersOnly,
        FractionalPartRequired,
        RoundToInteger,
        CurrencyAndFractionalPartRequired,
        CurrencyRequiredRoundToInteger,
        NumbersOnlyFractionalPartRequired,
        NumbersOnlyRoundToInteger
    }
}
