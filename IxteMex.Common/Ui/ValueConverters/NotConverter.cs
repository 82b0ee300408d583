/*
 * Negates a bool in both directions and leaves UnsetValue as it is. Any other non-bool value
 * throws on the cast.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public sealed class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert returns the negation through ToBoxedBool, while ConvertBack boxes the
            // negation directly.
            return !Equals(value, DependencyProperty.UnsetValue) ? (!((bool)value)).ToBoxedBool() : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !Equals(value, DependencyProperty.UnsetValue) ? (!((bool)value)) : DependencyProperty.UnsetValue;
        }
    }
}
