using System;

namespace IxteMex.Common.Extensions
{
    /// <summary>
    /// Вспомогательные методы для DayOfWeek.
    /// </summary>
    public static class DayOfWeekExtensions
    {
        /// <summary>
        /// Возвращает сдвиг в днях, относительно воскресенья.
        /// </summary>
        /// <returns>
        /// Сдвиг в днях, относительно воскресенья.
        /// </returns>
        public static TimeSpan CalculateDayOfWeekOffset(this DayOfWeek day)
        {
            // This relies on DayOfWeek numbering Sunday as 0 through Saturday as 6. Wednesday
            // gives 3 days, and the result never exceeds 6 days.
            return TimeSpan.FromDays((int)day);
        }
    }
}
