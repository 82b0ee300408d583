using System;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// A time of day on a day of the week, from Begin to End.
    /// </summary>
    [Serializable]
    public class RateScheduleInterval
    {
        public RateScheduleInterval(DayOfWeek day, TimeSpan begin, TimeSpan end)
        {
            Day = day;
            Begin = begin;
            End = end;
        }

        public DayOfWeek Day { get; set; }

        public TimeSpan Begin { get; set; }

        public TimeSpan End { get; set; }
    }
}
