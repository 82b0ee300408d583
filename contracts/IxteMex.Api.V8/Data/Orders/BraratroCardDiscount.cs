using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// The discounts a marketing campaign of the braratroCard loyalty program gives to order items.
    /// </summary>
    [Serializable]
    public class BraratroCardDiscount
    {
        public Guid MarketingCampaignId { get; set; }

        public string MarketingCampaignName { get; set; }

        public IReadOnlyList<DiscountForOrderItem> Discounts { get; set; }
    }
}
