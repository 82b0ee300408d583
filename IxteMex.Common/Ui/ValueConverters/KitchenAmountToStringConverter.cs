/*
 * Formats a decimal kitchen quantity, allowing fewer fractional digits as the amount grows.
 * Trailing zeros are dropped in every range.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(decimal), typeof(string))]
    internal sealed class KitchenAmountToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var amount = (decimal) value;
            // Up to three decimals below 10, two below 100 and one otherwise. Example: 2.5 gives
            // "2.5", 12.3456 gives "12.35", 150.27 gives "150.3". Negative amounts always fall
            // into the first branch.
            if (amount < 10)
            {
                return amount.ToString("0.###", culture);
            }
            if (amount < 100)
            {
                return amount.ToString("0.##", culture);
            }
            return amount.ToString("0.#", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
