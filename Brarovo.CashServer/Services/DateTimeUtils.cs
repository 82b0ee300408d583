using System;

namespace Brarovo.CashServer.Services
{
    public static class DateTimeUtils
    {
        /// <summary>The later of the two moments.</summary>
        public static DateTime Max(DateTime first, DateTime second) => first >= second ? first : second;

        /// <summary>The earlier of the two moments.</summary>
        public static DateTime Min(DateTime first, DateTime second) => first <= second ? first : second;

        /// <summary>The day's number in a week that starts on Monday: Monday is 1, Sunday is 7.</summary>
        public static int GetDayOfWeekNumber(this DayOfWeek day) => day == DayOfWeek.Sunday ? 7 : (int)day;

        /// <summary>The day of a number in a week that starts on Monday (the reverse of <see cref="GetDayOfWeekNumber"/>).</summary>
        public static DayOfWeek GetDayOfWeek(int dayNumber) => (DayOfWeek)(dayNumber % 7);
    }
}
