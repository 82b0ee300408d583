namespace IxteMex.Api.Data.Device.Tasks
{
    public enum ChequeTransferType
    {
        AGENT,
        BANKING_AGENT,
        BANKING_PAYMENT_AGENT,
        CASHIER,
        OTHER,
        PAYING_AGENT,
        PAYMENT_AGENT,
    }
}
