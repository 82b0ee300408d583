namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        BY_ITEMS,
        NONE,
        PER_PAYMENT,
    }
}
