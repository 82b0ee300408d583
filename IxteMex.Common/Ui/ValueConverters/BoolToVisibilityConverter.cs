/*
 * Maps a bool to Visible or Collapsed, so false removes the element from layout. When
 * ValueConverterHelper.TrueIsVisible(parameter) is false, the mapping is inverted and true becomes
 * Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and UnsetValue yield UnsetValue; any other value must be a boxed bool.
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            return ValueConverterHelper.TrueIsVisible(parameter)
                ? (bool)value
                    ? Visibility.Visible
                    : Visibility.Collapsed
                : (bool)value
                    ? Visibility.Collapsed
                    : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // True comes back only for the Visibility that Convert maps true to; Hidden, the
            // opposite state or a non-Visibility value give false.
            return ValueConverterHelper.TrueIsVisible(parameter)
                ? value is Visibility && (Visibility)value == Visibility.Visible
                : value is Visibility && (Visibility)value == Visibility.Collapsed;
        }
    }
}
