using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class RateSchedule
    {
        public RateSchedule(ServiceTimingMode serviceTimingMode, TimeSpan? minimumDuration, TimeSpan durationStep, IReadOnlyList<RateScheduleItem> rates)
        {
            ServiceTimingMode = serviceTimingMode;
            MinimumDuration = minimumDuration;
            DurationStep = durationStep;
            Rates = rates;
        }

        public ServiceTimingMode ServiceTimingMode { get; }
        public TimeSpan? MinimumDuration { get; }
        public TimeSpan DurationStep { get; }
        public IReadOnlyList<RateScheduleItem> Rates { get; }
    }
}
