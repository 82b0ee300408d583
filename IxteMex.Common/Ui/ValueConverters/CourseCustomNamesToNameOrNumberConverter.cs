using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер, который для заданного id курса в указанном словаре возвращает его заданное имя,
    /// а при отсутствии такового id возвращает цифру (для 0 - ВИП).
    /// </summary>
    [ValueConversion(typeof(String), typeof(String))]
    internal sealed class CourseCustomNamesToNameOrNumberConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Конвертер, который для заданного id курса в указанном словаре возвращает его заданное имя,
        /// а при отсутствии такового id возвращает цифру (для 0 - ВИП).
        /// </summary>
        /// <param name="value">Словарь курсов dictionary&lt;id, customName&gt;, если значение для id не указано, используется номер курса. Для курса 0 отображается ВИП.</param>
        /// <param name="parameter">Идентификатор курса.</param>
        /// <returns>Заданное при конфигурации или автоматическое обозначение блюда.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value fails this type check as well, so a missing dictionary throws instead
            // of clearing the binding.
            if (!(value is Dictionary<Int32, String>))
                throw new ArgumentException("Value must be of type 'Dictionary<int, string>'.", "value");
            var courses = (Dictionary<Int32, String>) value;
            // The course id comes from the parameter and must be a boxed Int32; null or a string
            // from plain XAML text throws here.
            var iD = (Int32) parameter;
            String course;
            // A configured name wins even for id 0, so a custom name overrides the VIP label.
            if (courses.TryGetValue(iD, out course)) return course;
            // Without a custom name, course 0 shows the localized VIP label and any other id shows
            // its number, for example 3 gives "3".
            return iD != 0 ? iD.ToString() : OrderScreenLocalResources.CourseVip;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
