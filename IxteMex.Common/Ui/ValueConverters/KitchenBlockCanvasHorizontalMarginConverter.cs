using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер превращает значение поля IsSelected данных объекта DataContext и значение поля BorderThickness описывающего его
    /// контрола формы KDS в отрицательное значение смещения контрола относительно его предка, 
    /// если контрол выделен, и в ноль - в противоположном случае.
    /// 
    /// Необходимость в конвертере возникает из-за того, что при возникновении толщины свойства BorderThickness, описывающего
    /// границу контрола, равной ненулевому значению, ширина контрола увеличивается (= ширина предка + толщина по-горизонтали), что
    /// вызывает появление горизонтальной прокрутки предка (если предок является объектом класса ScrollViewer).
    /// </summary>
    public sealed class KitchenBlockCanvasHorizontalMarginConverter : IMultiValueConverter
    {
        /// <summary>
        /// Толщина, применяемая по умолчанию, в случае если свойство BorderThickness не инициализировано.
        /// </summary>
        static private readonly Thickness DefaultThickness = new Thickness(2.0);

        /// <summary>
        /// Bindings beyond the first two are ignored.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // для корректный работы конвертера ему необходимо отслеживать 2 источника данных:
            // - значение поля IsSelected данных DataContext элемента FrameworkElement контрола
            // - описывающего его значения поля BorderThickness
            if (2 > values.Length)
            {
                return DependencyProperty.UnsetValue;
            }

            // поле IsSelected определено для объектов, размещённых в пределах Canvas-контрола
            var isSelected = values[0] as Boolean?;
            // A missing or non-boolean selection flag leaves the margin unset rather than
            // guessing.
            if (false == isSelected.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

            // свойство BorderThickness определено для произвольного FrameworkElement-контрола
            var thickness = (values[1] as Thickness?) ?? DefaultThickness;

            return Convert(isSelected.Value, thickness);
        }

        /// <summary>
        /// The vertical offset is always 0; only the horizontal border growth is offset.
        /// </summary>
        private static object Convert(bool isSelected, Thickness thickness)
        {
            Thickness convertedOffset;

            // если объект полностью невыделен - не применяем смещение
            if (false == isSelected)
            {
                convertedOffset = new Thickness();
            }
            else
            {
                // Example: a border of 2 gives a margin of (-2, 0, -2, 0). The selected control
                // then keeps its parent's width and no horizontal scrollbar appears.
                convertedOffset = new Thickness(
                    left: -thickness.Left,
                    top: 0.0,
                    right: -thickness.Right,
                    bottom: 0.0);
            }

            return convertedOffset;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
