using System;

namespace IxteMex.Api.Data.Orders
{
    public class RateScheduleInterval
    {
        public RateScheduleInterval(object day, DateTime begin, DateTime end)
        {
            Day = day;
            Begin = begin;
            End = end;
        }

        public object Day { get; set; }

        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }
}
