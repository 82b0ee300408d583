using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class RateScheduleItem
    {
        public RateScheduleItem(IProduct rateService, IReadOnlyList<RateScheduleInterval> intervals)
        {
            RateService = rateService;
            Intervals = intervals;
        }

        public IProduct RateService { get; }
        public IReadOnlyList<RateScheduleInterval> Intervals { get; }
    }
}
