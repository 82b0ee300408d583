namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        All,
        BY_ITEMS,
        NONE,
        PER_PAYMENT,
    }
}
