using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, который конвертирует значение свойства в противоположное.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public sealed class NotConverter : IValueConverter
    {
        /// <summary>
        /// Конвертирует значение свойства в противоположное.
        /// </summary>
        /// <param name="value">Значение, созданное источником привязки.</param>
        /// <param name="targetType">Тип свойства целевой привязки.</param>
        /// <param name="parameter">Не используется в данном случае.</param>
        /// <param name="culture">Информация о конкретном языке и региональных параметрах, которые будут использоваться в преобразователе.</param>
        /// <returns>Значение свойства, противоположное значению value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Обоснование")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The boxed result goes through ToBoxedBool. UnsetValue is passed through, but null or
            // a non-bool throws.
            return Equals(value, DependencyProperty.UnsetValue) ? DependencyProperty.UnsetValue : (!(bool)value).ToBoxedBool();
        }

        /// <summary>
        /// Конвертирует значение свойства в противоположное.
        /// </summary>
        /// <param name="value">Значение обратного отслеживания, которое исходит от цели привязки.</param>
        /// <param name="targetType">Тип, в котором существует источник привязки.</param>
        /// <param name="parameter">Используемый параметр преобразователя.</param>
        /// <param name="culture">Язык и региональные параметры, которые конвертер может использовать для создания пользовательских программ.</param>
        /// <returns>Значение свойства, противоположное значению value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Обоснование")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This direction is symmetrical to Convert, so two-way bindings invert in both
            // directions. Here the result is boxed directly.
            return Equals(value, DependencyProperty.UnsetValue) ? DependencyProperty.UnsetValue : (!(bool)value);
        }
    }
}
