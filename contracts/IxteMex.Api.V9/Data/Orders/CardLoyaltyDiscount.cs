using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class CardLoyaltyDiscount
    {
        public Guid MarketingCampaignId { get; set; }
        public string MarketingCampaignName { get; set; }
        public IReadOnlyList<DiscountForOrderItem> Discounts { get; set; }
    }
}
