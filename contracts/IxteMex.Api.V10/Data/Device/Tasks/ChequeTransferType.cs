namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        BankPayingAgent,
        BankPayingSubagent,
        PayingAgent,
        PayingSubagent,
        Attorney,
        Commissioner,
        Agent,
        BankPaymentAgent,
        BankPaymentSubAgent,
        PaymentAgent,
        PaymentSubAgent,
        None,
        Sale,
        Rent,
        Credit,
        Exchange,
        FeesPayment,
        HealthService,
    }
}
