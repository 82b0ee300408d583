namespace IxteMex.Api.Data.Orders
{
    public enum IdentifierCodeHandlerFlags
    {
        Index,
        None,
        Range,
        String,
        InterestingNumbers,
        DiscountCards,
        ClientCard,
        NONE,
        ReadItem,
        ReadItemMarkingCode,
        EnterOrderManually,
    }
}
