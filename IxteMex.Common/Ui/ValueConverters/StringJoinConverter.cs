/*
 * Joins values into one string, either the several values of a multi-binding or the items of one
 * bound sequence. The multi-value form needs the separator in ConverterParameter and skips null
 * values. The single-value form defaults to a comma and space, and returns null for a missing or
 * empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Объединяет значения в строку через разделитель.
    /// </summary>
    internal sealed class StringJoinConverter : IValueConverter, IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This form has no default separator, so a missing parameter throws.
            if (parameter == null)
                throw new ArgumentNullException(nameof(parameter));

            // Null entries are dropped before joining, so values a, null, b with separator / give
            // a/b; other values are written through ToString.
            return string.Join<object>(parameter.ToString(), values.Where(x => x != null));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only sequences of reference-type items match IEnumerable<object>, so a list of ints,
            // like a non-sequence, yields null.
            var items = (value as IEnumerable<object>)?.ToArray();
            if (items == null || !items.Any())
                return null;

            // A parameter that is not a string falls back to the comma separator; null items are
            // kept here and appear as empty text.
            return string.Join(parameter as string ?? ", ", items);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
