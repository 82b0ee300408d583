using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер превращает состояние поля Visibility трех FrameworkElement-компонентов и имеющееся значение атрибута Thickness
    /// в новое значения атрибута Thickness.
    /// </summary>
    public sealed class KitchenBlockThicknessConverter : IMultiValueConverter
    {
        /// <summary>
        /// Толщина, применяемая по умолчанию, в случае если свойство BorderThickness не инициализировано.
        /// </summary>
        static private readonly Thickness DefaultThickness = new Thickness(2.0);

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // для корректный работы конвертера ему необходимо отслеживать 3 источника данных:
            // - флаг показа головной части блока информации
            // - флаг показа подвальной части блока информации
            // - флаг доступности блока информации
            if (3 > values.Length)
            {
                return DependencyProperty.UnsetValue;
            }

            // All three flags must be real booleans; a single missing one leaves the target unset.
            if (false == (values[0] is Boolean) || false == (values[1] is Boolean) || false == (values[2] is Boolean))
            {
                return DependencyProperty.UnsetValue;
            }

            bool isHeaderVisible = (bool)values[0];
            bool isFooterVisible = (bool)values[1];
            bool isAvailable = (bool)values[2];

            // из одиночного параметра событийного конвертера WPF можно получить только один параметр =(
            // можно только преобразовать его к кортежу, но для одного единственного параметра это было бы слишком тяжеловесно =(
            var thicknessAll = (isAvailable && 3 < values.Length && values[3] is Thickness) ? (Thickness)values[3] : DefaultThickness;

            // метод нужен для мутирования значений атрибута
            var result = new Thickness(
                left: thicknessAll.Left,
                top: isHeaderVisible ? thicknessAll.Top : 0.0,
                right: thicknessAll.Right,
                bottom: isFooterVisible ? 0.0 : thicknessAll.Bottom);

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
