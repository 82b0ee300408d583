namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        Itemized,
        None,
        PositionCountBased,
    }
}
