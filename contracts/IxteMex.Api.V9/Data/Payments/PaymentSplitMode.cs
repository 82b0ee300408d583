namespace IxteMex.Api.Data.Payments
{
    public enum PaymentSplitMode
    {
        AllInOne,
        HalvesSplit,
        ItemByItem
    }
}
