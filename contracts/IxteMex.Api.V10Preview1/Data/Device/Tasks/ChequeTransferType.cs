namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        Agent,
        Attorney,
        BankPayingAgent,
        BankPayingSubagent,
        Commissioner,
        PayingAgent,
        PayingSubagent,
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
