namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        Personnel,
        Discount,
        StoredValue,
        Weldelix,
        ExternalIntegration,
        // What the delivery plug-in searches a card by (011 BraratroCard51SearchScopeConverter).
        Phone,
        CardNumber,
        CardTrack,
        PaymentToken,
    }
}
