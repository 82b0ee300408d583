namespace IxteMex.Api.Data.Orders
{
    public class RateScheduleInterval
    {
        public RateScheduleInterval(object day, object begin, object end)
        {
            Day = day;
            Begin = begin;
            End = end;
        }

        public object Day { get; set; }

        public object Begin { get; set; }

        public object End { get; set; }
    }
}
