/*
 * Maps a bool to Visible or Hidden. When ValueConverterHelper.TrueIsVisible(parameter) is false,
 * the mapping is inverted so that true means Hidden. ConvertBack reverses it with the same
 * parameter rule.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToHiddenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and UnsetValue pass through as UnsetValue; any other value must be a boxed
            // bool.
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            return ValueConverterHelper.TrueIsVisible(parameter)
                ? (bool)value
                    ? Visibility.Visible
                    : Visibility.Hidden
                : (bool)value
                    ? Visibility.Hidden
                    : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // ConvertBack returns true only for the Visibility that Convert produces for true
            // under the same parameter; Collapsed or a non-Visibility value gives false.
            return ValueConverterHelper.TrueIsVisible(parameter)
                ? value is Visibility && (Visibility)value == Visibility.Visible
                : value is Visibility && (Visibility)value == Visibility.Hidden;
        }
    }
}
