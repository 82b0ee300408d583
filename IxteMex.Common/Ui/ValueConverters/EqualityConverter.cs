/*
 * Reports whether every bound value equals the first one, for multi-bindings that drive a bool
 * such as visibility or selection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.ValueConverters
{
    public sealed class EqualityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // At least two values are required, because comparing a single value has no meaning
            // here.
            if (values.Length <= 1)
            {
                throw new Exception("Not enough values. Must be 2 or more.");
            }

            // If any source is still unset, the result is UnsetValue rather than false, so no
            // value is decided too early.
            if (values.Any(value => Equals(value, DependencyProperty.UnsetValue)))
            {
                return DependencyProperty.UnsetValue;
            }

            // ReSharper disable once ImplicitlyCapturedClosure
            return values.Skip(1).All(value => Equals(value, values[0])).ToBoxedBool();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
