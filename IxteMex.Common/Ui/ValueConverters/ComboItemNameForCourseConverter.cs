using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal sealed class ComboItemNameForCourseConverter : IMultiValueConverter
    {
        /// <summary>
        /// Возвращает название продукта для элементов Course в комбо
        /// </summary>
        /// <param name="values">название продукта и скидка</param>
        /// <param name="targetType">-</param>
        /// <param name="parameter">-</param>
        /// <param name="culture">-</param>
        /// <returns>Название продукта</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns UnsetValue unless exactly two values arrive, so the binding falls back to
            // its default.
            if (values == null || values.Length != 2)
                return DependencyProperty.UnsetValue;

            // A null name gives an empty prefix, for example " (5)". A null second value gives
            // "Name ()".
            return values[0]?.ToString() + " (" + values[1] + ")";
        }

        /// <summary>
        /// Макета, не используется.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
