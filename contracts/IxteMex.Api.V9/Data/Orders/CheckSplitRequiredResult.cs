namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        CantSplit,
        AskUser,
        SplitNotByDefault,
        No,
        NeedConfirmationFromCashier,
        NeedSplitCurrentOrder
    }
}
