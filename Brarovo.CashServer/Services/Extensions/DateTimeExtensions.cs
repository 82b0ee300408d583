/*
 * Parses and formats ISO 8601 date strings, computes business-day boundaries from a day close
 * time, places times on a weekly timeline, clamps dates into a range and rounds them to fixed
 * steps.
 */
using System;
using System.Globalization;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Strings ending in 'Z' are read as UTC and returned with Kind Utc, with or without up to
        /// seven fraction digits.
        /// </summary>
        private static readonly string[] Iso8601UtcFormats = { "yyyy-MM-dd'T'HH:mm:ss'Z'", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'" };
        /// <summary>
        /// Strings with an explicit offset, plus the round-trip "O" pattern, are tried after the
        /// UTC set fails.
        /// </summary>
        private static readonly string[] Iso8601LocalFormats = { "yyyy-MM-dd'T'HH:mm:sszzz", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFzzz", "O" };

        public static bool TryParseDateTime(this string value, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(value, Iso8601UtcFormats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dateTime))
                return true;

            // With no adjust style, a parsed offset is converted to the machine's local time.
            return DateTime.TryParseExact(value, Iso8601LocalFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }

        /// <summary>
        /// Local values keep their offset; all others are written as UTC with 'Z'. FFFFFFF drops
        /// trailing zeros, so half a second past noon prints as "12:00:00.5".
        /// </summary>
        public static string ToIso8601(this DateTime dateTime)
        {
            // для объектов, у которых не выставлен тип временной зоны, считаем время локальным
            return dateTime.Kind != DateTimeKind.Local
                ? dateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture)
                : dateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture);
        }

        public static string ToIso8601Seconds(this DateTime dateTime)
        {
            // для объектов, у которых не выставлен тип временной зоны, считаем время локальным
            return dateTime.Kind != DateTimeKind.Local
                ? dateTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)
                : dateTime.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For the previous close, the moment is first moved back one day. Example with close
        /// 05:00: at 23:00 on day D the current close is D+1 05:00 and the previous one is D 05:00.
        /// </summary>
        public static DateTime GetCurrentOrPreviousBusinessDayCloseTime(this DateTime now, TimeSpan dayCloseTime, bool isCurrent)
        {
            return now.AddDays(isCurrent ? 0 : -1).GetBusinessDayFor(dayCloseTime).Add(dayCloseTime);
        }

        public static DateTime GetBusinessDayFor(this DateTime now, TimeSpan dayCloseTime)
        {
            // At or after the close time the business day is the next calendar date; before it,
            // the same date, e.g. 03:00 on day D with close 05:00 gives D.
            return now.Date.AddDays(now.TimeOfDay >= dayCloseTime ? 1 : 0);
        }

        /// <summary>
        /// Offset counted from Sunday midnight, e.g. Monday 10:00 gives 1.10:00.
        /// </summary>
        public static TimeSpan GetDayOfWeekOffset(this DateTime dateTime)
        {
            return dateTime.TimeOfDay.Add(dateTime.DayOfWeek.CalculateDayOfWeekOffset());
        }

        /// <summary>
        /// Clamps the date into [startDate, endDate]; a reversed range throws.
        /// </summary>
        public static DateTime ToRange(this DateTime date, DateTime startDate, DateTime endDate)
        {
            if (startDate > endDate)
                throw new ArgumentException("'startDate' value should be less or equal than 'endDate' value.");
            date = date < startDate ? startDate : date;
            date = date > endDate ? endDate : date;
            return date;
        }

        public static DateTime Ceiling(this DateTime dateTime, TimeSpan d)
        {
            if (d == TimeSpan.Zero) return dateTime;
            if (d > TimeSpan.FromHours(1))
                throw new ArgumentOutOfRangeException(nameof(d));
            // Rounds up to the next multiple of d, keeping Kind; an already aligned value stays.
            // Example: 10:07 with a 15-minute step gives 10:15. A zero step returns the input, and
            // steps over one hour throw.
            return new DateTime(((dateTime.Ticks + d.Ticks - 1) / d.Ticks) * d.Ticks, dateTime.Kind);
        }

        public static DateTime Floor(this DateTime dateTime, TimeSpan d)
        {
            if (d == TimeSpan.Zero) return dateTime;
            if (d > TimeSpan.FromHours(1))
                throw new ArgumentOutOfRangeException(nameof(d));
            // Rounds down with integer tick division, e.g. 10:07 with a 15-minute step gives
            // 10:00.
            return new DateTime((dateTime.Ticks / d.Ticks) * d.Ticks, dateTime.Kind);
        }
    }
}
