/*
 * Turns a bound number into a star GridLength, so the number becomes a proportional weight among
 * sibling rows or columns.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    public sealed class IntegerToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == DependencyProperty.UnsetValue 
                ? DependencyProperty.UnsetValue 
                : new GridLength(System.Convert.ToDouble(value), GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
