namespace IxteMex.Api.Data.Orders
{
    public enum IdentifierCodeHandlerFlags
    {
        None,
        Range,
        String,
        Index,
        InterestingNumbers,
        DiscountCards,
        ClientCard,
        NONE,
        ReadItem,
        ReadItemMarkingCode,
        EnterOrderManually,
    }
}
