using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Расширения для <see cref="IDiscountPeriod"/>
    /// </summary>
    public static class DiscountPeriodExtensions
    {
        /// <summary>
        /// Проверяет, содержит ли текущий объект указанное дату.
        /// </summary>
        /// <param name="discountPeriod">Период действия скидки</param>
        /// <param name="date">проверяемая дата.</param>
        /// <returns>Истина, если объект попадает в диапазон, ложь в противном случае.</returns>
        public static bool ContainsTime(this IDiscountPeriod discountPeriod, DateTime date)
        {
            if (discountPeriod == null)
            {
                throw new ArgumentNullException("discountPeriod");
            }

            // Intervals with an empty weekday set never match. An interval matches only on the
            // date's own weekday, and both of its time bounds are inclusive.
            return ContainsTime(discountPeriod.Intervals
                .Where(interval => interval.Value.Count > 0)
                .Where(interval => interval.Value.Contains(date.DayOfWeek))
                .Select(kvp => kvp.Key),
                date.TimeOfDay);
        }

        /// <summary>
        /// Проверяет, пересекается ли периоды действия скидки с заданной датой и временем.
        /// </summary>
        /// <param name="discountPeriod">Период действия скидки</param>
        /// <param name="start">Дата начала заказа.</param>
        /// <param name="end">Дата окончания заказа.</param>
        /// <returns>Истина, если объект содержит указанную дату в своих интервалах, ложь в противном случае.</returns>
        public static bool Intersects(this IDiscountPeriod discountPeriod, DateTime start, DateTime end)
        {
            if (discountPeriod == null)
            {
                throw new ArgumentNullException("discountPeriod");
            }

            // Either order boundary falling inside an interval on its own weekday is enough. The
            // loop below catches intervals that lie strictly between the two boundaries.
            if (discountPeriod.ContainsTime(start))
            {
                return true;
            }

            if (discountPeriod.ContainsTime(end))
            {
                return true;
            }

            int startDay = start.DayOfWeek.GetDayOfWeekNumber();
            // Only weekdays are compared, so an order spanning a week or more is checked as if it
            // spanned less than one week.
            int endDay = end.DayOfWeek.GetDayOfWeekNumber();

            // в периоде может быть указано несколько временных интервалов - проходим по каждому
            foreach (var interval in discountPeriod.Intervals)
            {
                // интервал может быть распространен на несколько дней недели - проходим по каждому
                var daysBetween = interval.Value.Select(DateTimeUtils.GetDayOfWeekNumber).Where(checkDay =>
                {
                    return HasDayBetween(startDay, endDay, checkDay);
                });
                foreach (var day in daysBetween)
                {
                    // Example: start day 6 and interval day 1 give -5, and adding 7 gives 2, the
                    // interval day of the following week.
                    int days = day - startDay;
                    // если день интервала приходится на следующую неделю, добавляем 7 дней,
                    // иначе будет отрицательное количество дней в days
                    if (days < 0)
                    {
                        days += 7;
                    }
                    var dateTimeInterval = interval.Key;
                    // время старта и окончания текущего интервала меняем на дату заказа
                    var intervalStart = new DateTime(start.Year, start.Month, start.Day, dateTimeInterval.From.Hours, dateTimeInterval.From.Minutes, dateTimeInterval.From.Seconds);
                    intervalStart = intervalStart.AddDays(days);
                    var intervalEnd = new DateTime(start.Year, start.Month, start.Day, dateTimeInterval.To.Hours, dateTimeInterval.To.Minutes, dateTimeInterval.To.Seconds);
                    intervalEnd = intervalEnd.AddDays(days);
                    // если диапазон интервала и даты заказа хотя бы однин день, то пересечение есть
                    if (intervalStart <= end && start <= intervalEnd)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет, входит ли указанное время в один из интервалов.
        /// </summary>
        /// <param name="timeIntervals">Интервалы.</param>
        /// <param name="time">Время.</param>
        /// <returns>Истина, если объект включает указанное время, ложь в противном случае.</returns>
        private static bool ContainsTime(IEnumerable<ITimeInterval> timeIntervals, TimeSpan time)
        {
            // Both ends are inclusive. An interval with From later than To, such as one crossing
            // midnight, never contains any time here.
            return timeIntervals.Any(interval => time.CompareTo(interval.From) >= 0 && time.CompareTo(interval.To) <= 0);
        }

        private static bool HasDayBetween(int startDay, int endDay, int checkDay)
        {
            // A start day greater than the end day means the order wraps past the end of the week.
            // In that case a day counts if it is on or after the start day, or on or before the
            // end day.
            if (startDay > endDay)
            {
                // если начало много больше конца, то это счет распространяеться на след. неделю (например ночью)
                return startDay <= checkDay || checkDay <= endDay;
            }

            // With equal start and end days, only that single day counts.
            return startDay <= checkDay && checkDay <= endDay;
        }

}
}
