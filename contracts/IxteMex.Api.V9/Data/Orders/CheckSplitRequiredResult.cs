namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        NotSplitting,
        Splitting,
        SplittingWithoutCashierAsking,
        NotRequired,
        AskMulticheckPaymentMode,
        AlwaysSplit,
        CantSplit,
        AskUser,
        SplitNotByDefault,
        No,
        NeedConfirmationFromCashier,
        NeedSplitCurrentOrder
    }
}
