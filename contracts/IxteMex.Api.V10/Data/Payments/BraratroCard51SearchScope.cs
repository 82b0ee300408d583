namespace IxteMex.Api.Data.Payments
{
    public enum BraratroCard51SearchScope
    {
        Personnel,
        Discount,
        StoredValue,
        Weldelix,
        ExternalIntegration,
    }
}
