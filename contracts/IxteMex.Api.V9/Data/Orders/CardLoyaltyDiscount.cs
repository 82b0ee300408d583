using System;

namespace IxteMex.Api.Data.Orders
{
    public class CardLoyaltyDiscount
    {
        public Guid MarketingCampaignId { get; set; }

        public string MarketingCampaignName { get; set; }

        public object Discounts { get; set; }
    }
}
