/*
 * Decides for a three-value multi-binding whether a number lies inside an optional range. It
 * returns a bool, or UnsetValue when the binding does not supply exactly three values.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof (Int32?), typeof (bool))]
    public sealed class InRangeToBoolConverter : DependencyObject, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 3)
            {
                return DependencyProperty.UnsetValue;
            }

            // A boxed int is widened to decimal, so all three values compare as decimal?. Any
            // other type, such as long or double, reads as null, and a null min or max leaves that
            // side of the range open.
            var value = (values[0] as decimal?) ?? (values[0] as int?);
            var min = (values[1] as decimal?) ?? (values[1] as int?);
            var max = (values[2] as decimal?) ?? (values[2] as int?);

            // null = не выбрано - ничего не подсвечиваем
            if (value == null)
            {
                return false;
            }

            // Both bounds are inclusive. Example: value 5, min null, max 3 gives true && false, so
            // the result is false.
            return (min == null || min <= value)
                   && (max == null || value <= max);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
