using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class RateSchedule
    {
        public RateSchedule(ServiceTimingMode mode, TimeSpan? minimumDuration, TimeSpan durationStep, IReadOnlyList<RateScheduleItem> items)
        {
            ServiceTimingMode = mode;
            MinimumDuration = minimumDuration;
            DurationStep = durationStep;
            Rates = items;
        }

        public ServiceTimingMode ServiceTimingMode { get; }
        public TimeSpan? MinimumDuration { get; }
        public TimeSpan DurationStep { get; }
        public IReadOnlyList<RateScheduleItem> Rates { get; }
    }
}
