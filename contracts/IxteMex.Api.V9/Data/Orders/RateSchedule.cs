namespace IxteMex.Api.Data.Orders
{
    public class RateSchedule
    {
        public RateSchedule(ServiceTimingMode isRelative, object minimumDuration, object durationStep, object rates)
        {
            IsRelative = isRelative;
            MinimumDuration = minimumDuration;
            DurationStep = durationStep;
            Rates = rates;
        }

        public ServiceTimingMode IsRelative { get; set; }

        public object MinimumDuration { get; set; }

        public object DurationStep { get; set; }

        public object Rates { get; set; }
    }
}
