namespace IxteMex.Api.Data.Device.Tasks
{
    public enum FfdAgentType
    {
        AGENT,
        ATTORNEY,
        BANK_PAYMENT_AGENT,
        BANK_PAYMENT_SUBAGENT,
        COMMISSIONER,
        PAYMENT_AGENT,
        PAYMENT_SUBAGENT,
        Commissioner,
        BankPaymentAgent,
        BankPaymentSubAgent,
        PaymentAgent,
        PaymentSubAgent,
        Attorney,
        Agent,
    }
}
