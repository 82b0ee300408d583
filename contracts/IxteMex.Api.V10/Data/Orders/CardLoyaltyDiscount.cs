using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class CardLoyaltyDiscount
    {
        public Guid MarketingCampaignId { get; set; }
        public string MarketingCampaignName { get; set; }
    }
}
