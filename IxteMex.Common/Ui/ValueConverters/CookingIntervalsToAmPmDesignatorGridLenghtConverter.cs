/*
 * Computes star widths for the AM and PM designator columns of the cooking-interval buttons, in
 * proportion to how many intervals fall in each half of the day. The parameter "1" asks for the
 * first column's width and "2" for the second's, and any other parameter throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Core;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal class CookingIntervalsToAmPmDesignatorGridLenghtConverter : IValueConverter
    {
        /// <summary>
        /// Возвращает GridLenght для кнопок обозначения временных интервалов приготовления: AM/PM
        /// </summary>
        /// <param name="value">Интервалы приготовления</param>
        /// <param name="targetType">-</param>
        /// <param name="parameter">-</param>
        /// <param name="culture">-</param>
        /// <returns>GridLenght</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cookingTimeIntervals = value as IReadOnlyCollection<DateInterval>;
            // A value that is not a read-only collection of DateInterval leaves the target
            // property unset.
            if (cookingTimeIntervals == null)
                return DependencyProperty.UnsetValue;
            var p = parameter as string;
            if (p == null)
                throw new ArgumentException();

            // ожидаемый формат: часы строго по возрастанию
            var dateInterval = cookingTimeIntervals.First();
            // Counts the leading run of intervals that share the first interval's half of the day;
            // an empty collection throws at First(). Begins at 10, 11, 13, 14 and 15 give amCount
            // 2 and pmCount 3; if every interval begins after noon, amCount is the total and
            // pmCount is 0.
            var amCount = (dateInterval.Begin.Hour < 12)
                ? cookingTimeIntervals.TakeWhile(i => i.Begin.Hour < 12).Count()
                : cookingTimeIntervals.TakeWhile(i => i.Begin.Hour >= 12).Count();
            var pmCount = cookingTimeIntervals.Count - amCount;

            GridLength length;
            // Star units split the width proportionally, so counts of 2 and 3 give 40% and 60%,
            // and a count of zero collapses its column.
            switch (p)
            {
                case "1":
                    length = new GridLength(amCount, GridUnitType.Star);
                    break;
                case "2":
                    length = new GridLength(pmCount, GridUnitType.Star);
                    break;
                default:
                    throw new ArgumentException();
            }
            return length;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
