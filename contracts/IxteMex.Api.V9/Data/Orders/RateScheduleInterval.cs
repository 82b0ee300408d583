using System;

namespace IxteMex.Api.Data.Orders
{
    public class RateScheduleInterval
    {
        public RateScheduleInterval(DayOfWeek day, TimeSpan begin, TimeSpan end)
        {
            Day = day;
            Begin = begin;
            End = end;
        }

        public DayOfWeek Day { get; }

        public TimeSpan Begin { get; }

        public TimeSpan End { get; }
    }
}
