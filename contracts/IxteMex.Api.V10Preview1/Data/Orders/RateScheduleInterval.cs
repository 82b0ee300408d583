using System;

namespace IxteMex.Api.Data.Orders
{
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
