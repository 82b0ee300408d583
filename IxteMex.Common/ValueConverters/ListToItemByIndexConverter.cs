/*
 * Picks one item out of a list for a binding. The item comes either from a single bound IList with
 * the index in ConverterParameter, or from a multi-binding of list, count and an optional index.
 * Both paths return UnsetValue when an input is unset or the index is not below the available
 * count. Neither direction converts back.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, который конвертирует коллекцию в элемент коллекции по указанному индексу.
    /// </summary>
    public sealed class ListToItemByIndexConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Equals(value, DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;
            // ConverterParameter must be a boxed int. A plain XAML ConverterParameter=0 arrives as
            // a string, and this cast then throws.
            var index = (int)parameter;
            var list = (IList)value;
            // With 3 items, index 2 returns the third item and index 3 returns UnsetValue.
            if (list.Count > index) return list[index];
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Contains(DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;
            var list = (IList)values[0];
            var count = (int)values[1];
            // Если индекс передан третьим значением, то он имеет больший приоритет, чем параметр конвертера
            var index = (int)(values.Length > 2 ? values[2] : parameter);
            // The bound count is checked here, not list.Count. With a 3-item list, count 2 and
            // index 2, the result is UnsetValue.
            if (count > index) return list[index];
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
