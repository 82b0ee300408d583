namespace IxteMex.Api.Data.Orders
{
    public class RateScheduleItem
    {
        public RateScheduleItem(object rateService, object intervals)
        {
            RateService = rateService;
            Intervals = intervals;
        }

        public object RateService { get; set; }

        public object Intervals { get; set; }
    }
}
