namespace IxteMex.Api.Data.Device.Tasks
{
    public enum FfdAgentType
    {
        Commissioner,
        BankPaymentAgent,
        BankPaymentSubagent,
        PaymentAgent,
        PaymentSubagent,
        Attorney,
        Agent
    }
}
