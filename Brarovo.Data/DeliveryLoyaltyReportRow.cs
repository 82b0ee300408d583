using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Data object containing metric values for specified date.
    /// </summary>
    [DataClass("DeliveryLoyaltyReportRow")]
    public class DeliveryLoyaltyReportRow
    {
        private DateTime? date;
        private MetricType metricType;
        private decimal? totalOrderCount;
        private decimal? orderCountPerGuest;
        private decimal? newGuestCount;
        private List<DeliveryLoyaltyRegionRow> regionRows;

        /// <summary>
        /// Protected empty constructor for the data framework; metricType then holds the default of
        /// its type and every count is null.
        /// </summary>
        protected DeliveryLoyaltyReportRow() { }

        /// <summary>
        /// Creates instance of DeliveryLoyaltyReportRow.
        /// </summary>
        /// <param name="date">Selected month</param>
        /// <param name="metricType">Metric type</param>
        /// <param name="totalOrderCount">Total order count for month</param>
        /// <param name="orderCountPerGuest">Order count per guest for month</param>
        /// <param name="newGuestCount">New guest count for month</param>
        public DeliveryLoyaltyReportRow(DateTime? date, MetricType metricType, decimal? totalOrderCount,
                decimal? orderCountPerGuest, decimal? newGuestCount)
        {
            // Each value is stored as given; nothing checks that date falls on a month start or
            // that the counts agree with one another.
            this.date = date;
            this.metricType = metricType;
            this.totalOrderCount = totalOrderCount;
            // Stored as passed in, not computed from totalOrderCount and newGuestCount, so the two
            // can disagree.
            this.orderCountPerGuest = orderCountPerGuest;
            this.newGuestCount = newGuestCount;
        }

        /// <summary>
        /// Month in the form of dd.mm.yyyy
        /// </summary>
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Metric type of the month.
        /// </summary>
        public MetricType MetricType
        {
            get { return metricType; }
            set { metricType = value; }
        }

        /// <summary>
        /// Total order count for month.
        /// </summary>
        public decimal? TotalOrderCount
        {
            get { return totalOrderCount; }
            set { totalOrderCount = value; }
        }

        /// <summary>
        /// Order count per guest for month.
        /// </summary>
        public decimal? OrderCountPerGuest
        {
            get { return orderCountPerGuest; }
            set { orderCountPerGuest = value; }
        }

        /// <summary>
        /// New guest count for month.
        /// </summary>
        public decimal? NewGuestCount
        {
            get { return newGuestCount; }
            set { newGuestCount = value; }
        }

        /// <summary>
        /// Loyalty region rows.
        /// </summary>
        public List<DeliveryLoyaltyRegionRow> RegionRows
        {
            // regionRows has no constructor parameter and stays null until set, so a row built
            // with the public constructor has no region breakdown.
            get { return regionRows; }
            set { regionRows = value; }
        }
    }
}
