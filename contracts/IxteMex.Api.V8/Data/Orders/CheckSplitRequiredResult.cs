namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        ChooseDefaultPaymentType,
        Split,
        Unsplit,
    }
}
