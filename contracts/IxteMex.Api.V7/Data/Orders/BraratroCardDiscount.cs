namespace IxteMex.Api.Data.Orders
{
    public enum BraratroCardDiscount
    {
        Discounts,
        MarketingCampaignId,
        MarketingCampaignName,
    }
}
