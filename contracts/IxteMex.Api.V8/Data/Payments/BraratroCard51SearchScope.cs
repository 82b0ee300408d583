namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        BonusCard,
        CorporateCard,
        Coupon,
        DiscountCard,
        PrepayCard,
    }
}
