using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// How a time-paid service is charged: absolute or relative timing, the minimum duration, the billing step and the rates.
    /// </summary>
    [Serializable]
    public class RateSchedule
    {
        public RateSchedule(ServiceTimingMode mode, TimeSpan? minimumDuration, TimeSpan durationStep, List<RateScheduleItem> rates)
        {
            Mode = mode;
            MinimumDuration = minimumDuration;
            DurationStep = durationStep;
            Rates = rates;
        }

        public ServiceTimingMode Mode { get; set; }

        public TimeSpan? MinimumDuration { get; set; }

        public TimeSpan DurationStep { get; set; }

        public List<RateScheduleItem> Rates { get; set; }
    }
}
