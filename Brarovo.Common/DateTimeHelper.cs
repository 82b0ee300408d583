using System;

namespace Brarovo.Common
{
    public static class DateTimeHelper
    {
        /// <summary>The date with its time of day cut off (midnight of the same day, same Kind).</summary>
        public static DateTime TruncateTime(this DateTime dateTime) => dateTime.Date;

        /// <summary>A date in the culture's short form (the date a document or report shows).</summary>
        public static string FormatDate(this DateTime date) => date.ToString("d", System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>A moment in the culture's short date and short time (the close time a comment or message shows).</summary>
        public static string FormatDateTime(this DateTime dateTime) => dateTime.ToString("g", System.Globalization.CultureInfo.CurrentCulture);

        /// <summary>The same day at the given time of day (same Kind).</summary>
        public static DateTime ChangeTime(this DateTime dateTime, TimeSpan timeOfDay) => dateTime.Date + timeOfDay;

        /// <summary>The moment the given number of days earlier (the start of what a store keeps for that many days).</summary>
        public static DateTime SubstractDays(this DateTime dateTime, int days) => dateTime.AddDays(-days);

        /// <summary>Midnight that starts the day of <paramref name="dateTime"/> (same Kind).</summary>
        public static DateTime StartOfDay(this DateTime dateTime) => dateTime.Date;

        /// <summary>The last instant (tick) of the day of <paramref name="dateTime"/>, so that <see cref="InRange"/> from <see cref="StartOfDay"/> to it takes in the whole day.</summary>
        public static DateTime EndOfDay(this DateTime dateTime) => dateTime.Date.AddDays(1).AddTicks(-1);

        /// <summary>Midnight that starts the first day of the month of <paramref name="dateTime"/> (same Kind).</summary>
        public static DateTime MonthBegin(this DateTime dateTime) => new DateTime(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Kind);

        /// <summary>The last instant (tick) of the month of <paramref name="dateTime"/>, as <see cref="EndOfDay"/> is of a day.</summary>
        public static DateTime MonthEnd(this DateTime dateTime) => dateTime.MonthBegin().AddMonths(1).AddTicks(-1);

        /// <summary>True when <paramref name="dateTime"/> lies between <paramref name="from"/> and <paramref name="to"/>, both ends included.</summary>
        public static bool InRange(this DateTime dateTime, DateTime from, DateTime to) => dateTime >= from && dateTime <= to;

        /// <summary>The time one tick earlier: the last instant before <paramref name="dateTime"/>, e.g. the end of the previous day from a midnight.</summary>
        public static DateTime NudgeDown(this DateTime dateTime) => dateTime.AddTicks(-1);

        /// <summary>
        /// The time cut down to a whole step of <paramref name="minutes"/> minutes counted from midnight
        /// (seconds dropped), or, with <paramref name="roundUp"/>, raised to the next step unless it
        /// stands on one already: 10:07:30 gives 10:07, 10:00 with 15 minutes up gives 10:00, 10:01 gives 10:15.
        /// </summary>
        public static DateTime RoundToMinutes(this DateTime dateTime, int minutes = 1, bool roundUp = false)
        {
            var step = TimeSpan.FromMinutes(minutes).Ticks;
            var ticks = dateTime.Ticks / step * step;
            if (roundUp && ticks != dateTime.Ticks)
                ticks += step;
            return new DateTime(ticks, dateTime.Kind);
        }

        /// <summary>Whole seconds from 1970-01-01 UTC to the moment (a local time is taken to UTC first).</summary>
        public static long ToUnixTime(this DateTime dateTime) => new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();

        /// <summary><see cref="RoundToMinutes(DateTime, int, bool)"/> of a time that may be missing.</summary>
        public static DateTime? RoundToMinutes(this DateTime? dateTime, int minutes = 1, bool roundUp = false) =>
            dateTime?.RoundToMinutes(minutes, roundUp);
    }
}
