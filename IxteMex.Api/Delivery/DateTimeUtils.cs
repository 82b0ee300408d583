/*
 * Helpers that convert UTC times to Unix seconds, format times as ISO-style text, copy a front
 * time into a new DateTime, and compare front and server times with a small tolerance.
 */
using System;
using System.Globalization;

namespace IxteMex.Api.Delivery
{
    internal static class DateTimeUtils
    {
        private static readonly DateTime unixBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTimeFormatInfo IsoFormatInfo = new DateTimeFormatInfo { FullDateTimePattern = @"yyyy-MM-dd'T'HH:mm:ss" };

        public static long ToUnixTime(this DateTime utcDateTime)
        {
            // Only UTC input is accepted, because a local or unspecified time would be offset
            // against the UTC base.
            if (utcDateTime.Kind != DateTimeKind.Utc)
            {
                throw new InvalidOperationException();
            }

            // The cast truncates fractional seconds, so 00:00:01.9 UTC on the base day gives 1.
            return (long) (utcDateTime - unixBaseTime).TotalSeconds;
        }

        public static string GetIsoRepresentation(this DateTime dateTime)
        {
            // "F" uses the FullDateTimePattern above, so the output has no fractional seconds and
            // no zone offset.
            return dateTime.ToString("F", IsoFormatInfo);
        }

        public static DateTime CreateServerDateTime(DateTime frontDateTime)
        {
            // The copy has Unspecified kind and loses any ticks finer than a millisecond.
            return new DateTime(frontDateTime.Year, frontDateTime.Month, frontDateTime.Day,
                frontDateTime.Hour, frontDateTime.Minute, frontDateTime.Second, frontDateTime.Millisecond);
        }

        public static bool FrontVsServerDateTimeEqual(DateTime frontDateTime, DateTime? serverDateTime)
        {
            if (!serverDateTime.HasValue)
            {
                return false;
            }

            var timeDifference = frontDateTime - serverDateTime.Value;
            timeDifference = timeDifference.Duration();

            // The comparison is strict and covers either direction, so a 9.5 ms gap is equal and a
            // 10 ms gap is not.
            return timeDifference.TotalMilliseconds < 10;
        }
    }
}
