/*
 * Picks an item out of a list for a binding. The single-value form reads the index from the
 * converter parameter. It returns the item at that index, or UnsetValue when the list is too
 * short. The multi-value form takes a list, an index and a limit. It returns the item at the limit
 * only when the index goes past it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Получения элемента списка по индексу
    /// </summary>
    public sealed class ListToItemByIndexConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            var itemIndex = (int)parameter;
            var list = (IList)value;

            // Only the upper bound is checked. For a list of 3, parameter 2 returns the third item
            // and parameter 3 returns UnsetValue.
            if (list.Count > itemIndex)
                return list[itemIndex];

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Contains(DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            var list = (IList) values[0];
            var itemIndex = (int) values[1];
            // The limit comes from a third bound value when one is given. Otherwise it comes from
            // the parameter, which must then be a boxed int.
            var maxIndex = (int) (values.Length > 2 ? values[2] : parameter);

            // With index 5 and limit 3 this returns list[3]. An index of 3 or lower returns
            // UnsetValue.
            if (itemIndex > maxIndex)
                return list[maxIndex];

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
