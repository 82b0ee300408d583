using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.MvcFramework.ValueConverters
{
    /// <summary>
    /// Shows the black-list mark of a guest: true (in the black list) gives Visible, false
    /// gives Collapsed. Named by ICustomerModel.InBlackList.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BlackListToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
                return DependencyProperty.UnsetValue;

            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
