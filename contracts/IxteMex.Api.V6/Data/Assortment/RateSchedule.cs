using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// RateSchedule: class of plug-in API V6 (members as V8's, which V6's Extensions/RateScheduleExtensions fills).
    /// </summary>
    [Serializable]
    public sealed class RateSchedule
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
