/*
 * Tests whether a number lies within optional lower and upper bounds passed as a three-value
 * multi-binding: amount, minimum, maximum. Each value may be a decimal or an int, and anything
 * else counts as absent.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(int?), typeof(bool))]
    public sealed class InRangeToBoolConverter : DependencyObject, IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            if (values.Length != 3)
            {
                return DependencyProperty.UnsetValue;
            }

            // An int is widened to decimal so that ints and decimals compare directly. A boxed
            // long or double falls through to null.
            var amount = (values[0] as decimal?)
                      ?? (values[0] as int?)
                      ?? (decimal?)null;
            var minNumber = (values[1] as decimal?)
                          ?? (values[1] as int?)
                          ?? (decimal?)null;
            var maxNumber = (values[2] as decimal?)
                          ?? (values[2] as int?)
                          ?? (decimal?)null;

            // A missing amount is never in range, whatever the bounds are.
            if (!amount.HasValue)
            {
                return false;
            }

            // A missing bound leaves that side open, and both ends are inclusive. Amount 5 with
            // bounds 5 and 10 is true, 11 is false, and 11 with no maximum is true.
            var isDesiredRange = (!minNumber.HasValue || amount >= minNumber)
                                 && (!maxNumber.HasValue || amount <= maxNumber);

            return isDesiredRange;
        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
