using System;

namespace Brarovo.Common
{
    public static class DateTimeHelper
    {
        /// <summary>The date with its time of day cut off (midnight of the same day, same Kind).</summary>
        public static DateTime TruncateTime(this DateTime dateTime) => dateTime.Date;

        /// <summary>
        /// The time brought to a multiple of <paramref name="minutes"/> minutes of its day: down (seconds and
        /// the rest cut off), or up to the next multiple when <paramref name="roundUp"/> and it is not on one
        /// already. The Kind is kept.
        /// </summary>
        public static DateTime RoundToMinutes(this DateTime dateTime, int minutes = 1, bool roundUp = false)
        {
            if (minutes <= 0)
                throw new ArgumentOutOfRangeException(nameof(minutes), minutes, "The step must be a positive number of minutes.");
            var step = TimeSpan.FromMinutes(minutes).Ticks;
            var rest = dateTime.TimeOfDay.Ticks % step;
            if (rest == 0)
                return dateTime;
            return new DateTime(dateTime.Ticks - rest + (roundUp ? step : 0), dateTime.Kind);
        }

        /// <inheritdoc cref="RoundToMinutes(DateTime,int,bool)"/>
        public static DateTime? RoundToMinutes(this DateTime? dateTime, int minutes = 1, bool roundUp = false) =>
            dateTime?.RoundToMinutes(minutes, roundUp);
    }
}
