using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Data object containing order count for specified region
    /// </summary>
    [DataClass("DeliveryLoyaltyRegionRow")]
    public class DeliveryLoyaltyRegionRow
    {
        private string region;
        private decimal? orderCount;

        /// <summary>
        /// Public parameterless constructor, unlike the other report rows; both fields start null.
        /// </summary>
        public DeliveryLoyaltyRegionRow()
        {
        }

        /// <summary>
        /// Creates instance of DeliveryLoyaltyRegionRow
        /// </summary>
        public DeliveryLoyaltyRegionRow(String region, decimal? orderCount)
        {
            this.region = region;
            // A null orderCount is kept as given and is not turned into zero.
            this.orderCount = orderCount;
        }

        /// <summary>
        /// Region name.
        /// </summary>
        public String Region
        {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// Order count for region.
        /// </summary>
        public decimal? OrderCount
        {
            get { return orderCount; }
            set { orderCount = value; }
        }
    }
}
