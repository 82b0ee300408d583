using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Brarovo.Common;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    ///  Конвертер, возвращающий описание даты: "Сегодня (15.01.2015)", "Вчера (14.01.2015)", "15.01.2015".
    /// </summary>
    [UsedImplicitly]
    internal sealed class DateTodayToDateDescriptionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Passed through to GetDateDescription to select the "Today (date)" form with parentheses.
        /// </summary>
        public Boolean UseParens { get; set; }

        /// <summary>
        /// Конвертирует дату в описание на основе текущей даты.
        /// </summary>
        /// <param name="values">
        /// Значение в виде массива двух объектов, первый объект - конвертируемая дата, второй текущая дата.
        /// </param>
        /// <param name="parameter">Формат даты.</param>
        /// <exception cref="ArgumentException"><paramref name="values"/> не содержит двух значений - DateTime конвертируемой даты и DateTime.Now</exception>
        /// <exception cref="ArgumentException"><paramref name="parameter"/> не пустой и не string.</exception>
        /// <returns>Описание даты с учетом текущей даты.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // The second value supplies the current date, so binding it to a changing clock
            // re-evaluates the text, unlike converters that read DateTime.Now.
            if ((values == null) || (values.Length != 2))
                throw new ArgumentException("Must have two arguments");
            // UnsetValue is checked before the type checks, so a pending binding clears the target
            // instead of throwing.
            var hasBadValue = values.Any(v => v == DependencyProperty.UnsetValue);
            if (hasBadValue)
                return DependencyProperty.UnsetValue;
            if (!(values[0] is DateTime) || !(values[1] is DateTime))
                throw new ArgumentException("Must have two arguments: DateTime value and DateTime.Now");
            if ((parameter != null) && !(parameter is String))
                throw new ArgumentException("Parameter must be format string.");

            var nextDate = ((DateTime) values[0]).Date;
            var today = ((DateTime) values[1]).Date;

            // A null description means the date has no relative form, and the format parameter is
            // used instead.
            var dateDescription = CommonConverterMethods.GetDateDescription(nextDate, today, UseParens);
            if (dateDescription != null)
                return dateDescription;

            // With no format and no relative description the target receives null and stays blank.
            if (parameter == null) return null;
            return nextDate.ToString((String) parameter, culture);
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
