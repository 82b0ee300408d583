/*
 * Produces the AM/PM designator text for the first and the last cooking interval, chosen by the
 * converter parameter "1" or "2".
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
    internal class CookingIntervalsToAmPmDesignatorTitleConverter : IValueConverter
    {
        /// <summary>
        /// Название буквенного обозначения для первого и последнего дня кнопок обозначения временных интервалов приготовления
        /// </summary>
        /// <param name="value">Интервалы приготовления</param>
        /// <param name="targetType">-</param>
        /// <param name="parameter">-</param>
        /// <param name="culture">-</param>
        /// <returns>AM/PM</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cookingTimeIntervals = value as IReadOnlyCollection<DateInterval>;
            // A value that is not a read-only DateInterval collection leaves the target unset,
            // while a missing or unknown parameter throws ArgumentException.
            if (cookingTimeIntervals == null)
                return DependencyProperty.UnsetValue;
            var p = parameter as string;
            if (p == null)
                throw new ArgumentException();
            string result;
            switch (p)
            {
                case "1":
                    // The "tt" format gives the culture's designator for the begin time, or an
                    // empty string where the culture defines none; an empty collection throws at
                    // First() or Last().
                    result = cookingTimeIntervals.First().Begin.ToString("tt", culture);
                    break;
                case "2":
                    // Under en-US, intervals beginning at 09:00 and 15:00 give "AM" for parameter
                    // "1" and "PM" for parameter "2".
                    result = cookingTimeIntervals.Last().Begin.ToString("tt", culture);
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
