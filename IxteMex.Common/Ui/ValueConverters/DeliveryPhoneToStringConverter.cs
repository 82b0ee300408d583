using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер для объединения нескольких телефонов доставки в одну строку.
    /// </summary>
    internal sealed class DeliveryPhoneToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Объединяет номер телефона и добавочный номер в одно строку в соответствии с указанным форматом.
        /// </summary>
        /// <param name="values">Основной телефон и его добавочный номер.</param>
        /// <param name="targetType">Пропускается.</param>
        /// <param name="parameter">Формат, описывающий соединение номера телефона и добавочного номера.</param>
        /// <param name="culture">Пропускается.</param>
        /// <returns>Объединенный номер.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only the main phone must be a string; a null extension passes, but a non-string
            // extension throws at the cast below.
            if (values == null || values.Length != 2 || !(values[0] is String) || !(parameter is String))
                return DependencyProperty.UnsetValue;

            var phone = (String)values[0];
            var additionalPhone = (String)values[1];
            var format = (String)parameter;

            // With no main phone the extension is dropped too, so an extension is never shown
            // alone.
            if (String.IsNullOrEmpty(phone))
                return String.Empty;
            // With an empty extension or an empty format the main phone is shown alone, with no
            // separator.
            if (String.IsNullOrEmpty(additionalPhone) || String.IsNullOrEmpty(format))
                return phone;
            // The format wraps only the extension and is appended directly after the phone: " ext.
            // {0}" with "123" gives "555-1234 ext. 123".
            return phone + String.Format(format, additionalPhone);
        }
        
        /// <summary>
        /// Преобразует строку обратно в основной телефон без добавочного номера.
        /// </summary>
        /// <param name="value">Строка с телефоном.</param>
        /// <param name="targetTypes">Пропускается.</param>
        /// <param name="parameter">Пропускается.</param>
        /// <param name="culture">Пропускается.</param>
        /// <returns>Основной телефон и пустой добавочный номер.</returns>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            // Edits keep only the main phone; the extension goes back as null, and a null value
            // becomes an empty phone.
            return new object[] { value ?? String.Empty, null };
        }
    }
}
