/*
 * Combines several boolean bindings into one Visibility. Sources that are still unset are skipped
 * rather than waited for.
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
    public sealed class MultiBoolIgnoreUnsetToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The remaining values must be bools, and the cast throws for anything else, null
            // included.
            var boolValues = values.Where(v => !Equals(v, DependencyProperty.UnsetValue)).Cast<bool>().ToArray();

            // While no source has resolved, the element stays visible.
            if (!boolValues.Any())
                return Visibility.Visible;

            // TrueIsVisible reads the parameter. In one mode, all true shows the element and any
            // false collapses it; the other mode inverts this.
            return
                ValueConverterHelper.TrueIsVisible(parameter)
                    ? (boolValues.All(v => v) ? Visibility.Visible : Visibility.Collapsed)
                    : (boolValues.All(v => v) ? Visibility.Collapsed : Visibility.Visible);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
