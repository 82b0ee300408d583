/*
 * Pairs an optional DateTime with an optional day count; both are nullable so either part can be
 * absent, and ProductionOrderBlank and ProductionOrderDocument each hold two of these.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("OrderTimeLimit")]
    public class OrderTimeLimit
    {
        private DateTime? time;
        private int? days;

        protected OrderTimeLimit()
        {
        }

        public OrderTimeLimit(DateTime? time, int? days)
        {
            this.time = time;
            this.days = days;
        }

        public DateTime? Time
        {
            get { return time; }
            set { time = value; }
        }

        public int? Days
        {
            get { return days; }
            set { days = value; }
        }
    }
}
