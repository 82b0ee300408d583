using System;

namespace IxteMex.Api.Data.Orders
{
    public class RateSchedule
    {
        public RateSchedule(ServiceTimingMode isRelative, TimeSpan minimumDuration, TimeSpan durationStep, object rates)
        {
            IsRelative = isRelative;
            MinimumDuration = minimumDuration;
            DurationStep = durationStep;
            Rates = rates;
        }

        public ServiceTimingMode IsRelative { get; set; }

        public TimeSpan MinimumDuration { get; set; }

        public TimeSpan DurationStep { get; set; }

        public object Rates { get; set; }
    }
}
