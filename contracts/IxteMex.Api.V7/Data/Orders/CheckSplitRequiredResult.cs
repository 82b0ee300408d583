namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        CashierSelectionRequired,
        CheckIsNotRequired,
        No,
        UseMultiCashregisterPayment,
        YesAskCashier,
        YesDoNotAskCashier,
    }
}
