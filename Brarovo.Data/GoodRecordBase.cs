/*
 * Pairs a StationChart with a StationChartItem and two optional decimal quantities, amount and
 * remainder.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("GoodRecordBase")]
    public class GoodRecordBase
    {
        private StationChart chart;

        private StationChartItem item;

        /// <summary>
        /// Nullable, so null tells an unknown amount apart from 0. The same holds for remainder,
        /// and nothing here derives one from the other.
        /// </summary>
        private System.Nullable<decimal> amount;

        private System.Nullable<decimal> remainder;

        /// <summary>
        /// Protected, so outside code must use the four-argument constructor, which stores its
        /// arguments without checks.
        /// </summary>
        protected GoodRecordBase()
        {
        }

        public GoodRecordBase(StationChart chart, StationChartItem item, System.Nullable<decimal> amount, System.Nullable<decimal> remainder)
        {
            this.chart = chart;
            this.item = item;
            this.amount = amount;
            this.remainder = remainder;
        }

        public StationChart Chart
        {
            get
            {
                return chart;
            }
            set
            {
                chart = value;
            }
        }

        public StationChartItem Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        public System.Nullable<decimal> Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        public System.Nullable<decimal> Remainder
        {
            get
            {
                return remainder;
            }
            set
            {
                remainder = value;
            }
        }
    }
}
