/*
 * Runs a value through a list of converters given as the binding parameter, which must be an
 * enumerable of ValueConverterInfo. Each converter receives the previous converter's output
 * together with its own Parameter.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Выполняет последовательное преобразование значения с помощью заданных конвертеров.
    /// </summary>
    public sealed class ChainConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For the list [A, B] this computes B(A(value)); each intermediate step gets
            // typeof(object) as its target type, because the caller's targetType is not passed on.
            return ((IEnumerable) parameter).Cast<ValueConverterInfo>().Aggregate(value, (current, converterInfo) 
                => converterInfo.Converter.Convert(current, typeof(object), converterInfo.Parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The list is reversed so [A, B] gives A.ConvertBack(B.ConvertBack(value)), undoing
            // the forward order.
            return ((IEnumerable) parameter).Cast<ValueConverterInfo>().Reverse().Aggregate(value, (current, converterInfo) 
                => converterInfo.Converter.ConvertBack(current, typeof(object), converterInfo.Parameter, culture));
        }

        #endregion
    }
}
