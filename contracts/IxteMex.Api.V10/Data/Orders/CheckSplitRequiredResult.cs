namespace IxteMex.Api.Data.Orders
{
    public enum CheckSplitRequiredResult
    {
        NotRequired,
        Required,
        RequiredWithAsk,
        CanCompletePayment,
        MultipleCashRegistersCashierAsking,
        MultipleCashRegistersNotCashierAsking,
        CanPayWithoutSplit,
        NeedToAskCashier,
        NeedToSplit,
    }
}
