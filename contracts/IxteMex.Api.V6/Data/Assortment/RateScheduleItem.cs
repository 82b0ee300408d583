using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// One rate of a schedule: the service product charged and the week intervals it applies in.
    /// </summary>
    [Serializable]
    public class RateScheduleItem
    {
        public RateScheduleItem(IProduct rateService, List<RateScheduleInterval> intervals)
        {
            RateService = rateService;
            Intervals = intervals;
        }

        public IProduct RateService { get; set; }

        public List<RateScheduleInterval> Intervals { get; set; }
    }
}
