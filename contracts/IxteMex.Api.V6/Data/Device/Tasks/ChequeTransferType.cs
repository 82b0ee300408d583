namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// ChequeTransferType as plug-in API V6 names it.
    /// </summary>
    public enum ChequeTransferType
    {
        AgentOfPaymentOperations,
        ProviderOfPaymentOperations,
        OperatorOfEbankService,
        MoneyTransferOperator,
        CashSubAgent,
        ProviderOfPaymentOperationsPayment,
        SalePoint
    }
}
