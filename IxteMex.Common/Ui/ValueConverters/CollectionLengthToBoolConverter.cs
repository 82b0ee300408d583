/*
 * Returns true when the bound value is a sequence with at least one element, and false for null,
 * for empty sequences or for any value that is not enumerable.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Проверяет есть ли в коллекции элементы. Возвращает false, если коллекция пуста или null.
    /// </summary>
    internal sealed class CollectionLengthToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var collection = value as IEnumerable;
            if (collection == null)
                return false;

            // Cast<object>() lets a non-generic IEnumerable use Any(), which stops at the first
            // element; a non-empty string is enumerable too and yields true.
            return collection.Cast<object>().Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
