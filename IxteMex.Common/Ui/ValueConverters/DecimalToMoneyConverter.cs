/*
 * Converts a numeric binding value into money text by passing it to CurrencyHelper.MoneyToString.
 * The parameter picks which currency and fractional-part options are forced. Each
 * MoneyDisplayFormat member maps to one MoneyToString call. A missing parameter, or one that is
 * not a MoneyDisplayFormat, means the settings-defined default. Conversion back is not supported.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;
using Brarovo.Framework.Common.Currency;
using System.Windows.Data;
using MoneyDisplayFormat = IxteMex.Common.ValueConverters.MoneyDisplayFormat;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер Decimal &lt;-&gt; String для денег.
    /// </summary>
    [UsedImplicitly, ValueConversion(typeof(Decimal), typeof(String))]
    public sealed class DecimalToMoneyConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Конвертирует значение суммы денег в строку
        /// </summary>
        /// <param name="value">Сумма денег</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        /// <returns>Сумма, записанная строкой</returns> 
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // System.Convert.ToDecimal accepts any IConvertible such as Int32 or Double, so the
            // source need not be Decimal. A null value becomes 0, while UnsetValue or a
            // non-numeric string throws.
            var sum = System.Convert.ToDecimal(value);
            // A parameter of another type is ignored rather than parsed and falls back to
            // SettingsDefined. This includes a plain XAML string such as "NumbersOnly".
            var format = (parameter is MoneyDisplayFormat) ?
                (MoneyDisplayFormat)parameter : MoneyDisplayFormat.SettingsDefined;
            switch (format)
            {
                // No options are passed, so currency display and the fractional part are both left
                // to MoneyToString's own defaults.
                case MoneyDisplayFormat.SettingsDefined:
                    return CurrencyHelper.MoneyToString(sum);
                // The single-option cases set only one named argument, so the other option keeps
                // the MoneyToString default.
                case MoneyDisplayFormat.CurrencyRequired:
                    return CurrencyHelper.MoneyToString(sum, showCurrency: true);
                case MoneyDisplayFormat.NumbersOnly:
                    return CurrencyHelper.MoneyToString(sum, showCurrency: false);
                case MoneyDisplayFormat.FractionalPartRequired:
                    return CurrencyHelper.MoneyToString(sum, showFractionalPart: true);
                case MoneyDisplayFormat.RoundToInteger:
                    return CurrencyHelper.MoneyToString(sum, showFractionalPart: false);
                // The two positional flags line up with the member name: currency first, then
                // fractional part. CurrencyRequiredRoundToInteger, for instance, passes true then
                // false.
                case MoneyDisplayFormat.CurrencyAndFractionalPartRequired:
                    return CurrencyHelper.MoneyToString(sum, true, true);
                case MoneyDisplayFormat.CurrencyRequiredRoundToInteger:
                    return CurrencyHelper.MoneyToString(sum, true, false);
                case MoneyDisplayFormat.NumbersOnlyFractionalPartRequired:
                    return CurrencyHelper.MoneyToString(sum, false, true);
                case MoneyDisplayFormat.NumbersOnlyRoundToInteger:
                    return CurrencyHelper.MoneyToString(sum, false, false);
                // An integer cast to MoneyDisplayFormat outside the listed members throws, and the
                // exception reports the original parameter.
                default:
                    throw new ArgumentOutOfRangeException("parameter", parameter, "Money format value not supported");
            }
        }

        /// <summary>
        /// Не поддерживается.
        /// </summary>
        /// <param name="value">Число, представленное строкой</param>
        /// <param name="targetType">Тип целевого свойства</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <param name="culture"><inheritdoc /></param>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
