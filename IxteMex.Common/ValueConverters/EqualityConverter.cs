/*
 * Reports whether every value in a multi-binding equals the first one, returning the answer as a
 * boxed bool.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.Extensions;

namespace IxteMex.Common.ValueConverters
{
    public sealed class EqualityConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Fewer than two values throw, because a single value has nothing to compare with.
            if (values.Length <= 1)
            {
                throw new Exception("Not enough values. Must be 2 or more.");
            }

            // If any source is still unset, no result is given yet.
            if (values.Any(value => Equals(value, DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }

            // Uses object.Equals, so a boxed int 1 and a double 1.0 differ. For example, 3, 3, 3
            // gives true and 3, 3, 4 gives false.
            return values.Skip(1).All(value => Equals(value, values[0])).ToBoxedBool();
        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
