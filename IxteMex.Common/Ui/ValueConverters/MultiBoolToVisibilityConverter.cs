/*
 * Combines several boolean bindings into one Visibility. Unlike the ignore-unset variant, it
 * returns UnsetValue as soon as any source is unset, and every other value must be a bool.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    public sealed class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Contains(DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            // With values true and false, the true-is-visible mode gives Collapsed and the other
            // mode gives Visible. Only when all values are true does the result flip.
            return
                ValueConverterHelper.TrueIsVisible(parameter)
                    ? (values.All(v => (bool) v) ? Visibility.Visible : Visibility.Collapsed)
                    : (values.All(v => (bool) v) ? Visibility.Collapsed : Visibility.Visible);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
