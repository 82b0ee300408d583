using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
    /// <summary>
    /// Расширение для <see cref="TimeSpan"/>.
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The duration taken the given number of times, e.g. a 4-minute dish ordered 3 times
        /// gives 12 minutes.
        /// </summary>
        public static TimeSpan Multiply(this TimeSpan timeSpan, int factor)
        {
            return TimeSpan.FromTicks(timeSpan.Ticks * factor);
        }

        /// <summary>
        /// Возвращает время в формате "X ч. Y м."
        /// Если количество часов 0, то результат "Y м."
        /// </summary>
        public static string ToHourMinutesFormattedString(this TimeSpan timeSpan)
        {
            int hours;
            int minutes;
            GetHoursAndMinutes(timeSpan, out hours, out minutes);

            // The hours part is left out only when hours is zero; minutes are always printed. For
            // example, 2:05 gives "2 h 5 m" and 0:45 gives "45 m", with the abbreviations taken
            // from localized resources.
            if (hours != 0)
                return String.Format("{0:D} {1} {2:D} {3}", hours, BrdLocalResources.HourAbbreviation, minutes, BrdLocalResources.MinuteAbbreviation);

            return String.Format("{0:D} {1}", minutes, BrdLocalResources.MinuteAbbreviation);
        }

        /// <summary>
        /// Рассчитывает количество часов и минут для продолжительности букинга.
        /// </summary>
        /// <param name="length">Продолжительность букинга.</param>
        /// <param name="hours">Часы продолжительности букинга.</param>
        /// <param name="minutes">Минуты продолжительности букинга.</param>
        private static void GetHoursAndMinutes(TimeSpan length, out int hours, out int minutes)
        {
            // The sign is dropped, so a negative duration formats the same as the positive one.
            length = length.Duration();

            // Days are folded into hours, so 1 day 3 hours gives 27 hours rather than 3.
            hours = length.Hours + length.Days * 24;
            // Seconds are dropped here and only used for the rounding below. Exactly 30 seconds
            // does not round up, while 31 seconds does.
            minutes = length.Minutes;

            // Более 30 секунд округляем до целой минуты.
            if (length.Seconds > 30)
                ++minutes;

            // При букинге 0 минут, показываем 1 минуту.
            if (hours == 0 && minutes == 0)
                minutes = 1;

            // Если минут получилось 60, обнуляем минуты и инкрементим часы.
            if (minutes == 60)
            {
                // Rounding can carry into the hour: 1:59:45 becomes 1 h 60 m, which is normalized
                // here to 2 h 0 m.
                minutes = 0;
                ++hours;
            }
        }

        /// <summary>
        /// Огурляет продолжительность duration к ближайшему в большую сторону значению, кратному durationStep, при этом
        /// ограничивая диапазон продолжительности значениями из диапазона [[minDuration ; maxDuration]].
        /// </summary>
        public static TimeSpan CeilDuration(this TimeSpan duration, TimeSpan? minDuration, TimeSpan durationStep, TimeSpan? maxDuration)
        {
            // The minimum is applied before rounding, so the minimum itself is also rounded up to
            // a step multiple. With a 25 min minimum and a 15 min step, the result is 30.
            if (minDuration.HasValue && duration < minDuration.Value)
            {
                duration = minDuration.Value;
            }

            // A zero step throws DivideByZeroException. Example: 70 min with a 30 min step leaves
            // a remainder of 10, so 20 min is added, giving 90.
            var remainder = duration.Ticks % durationStep.Ticks;
            var result = remainder == 0 ? duration : duration + new TimeSpan(durationStep.Ticks - remainder);

            // The maximum is applied after rounding, so the result need not be a step multiple
            // when the maximum is not one. For example, 100 min with a 30 min step rounds to 120,
            // and a 110 min maximum caps it to 110.
            return maxDuration.HasValue && result > maxDuration.Value ? maxDuration.Value : result;
        }
    }
}
