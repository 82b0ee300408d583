namespace IxteMex.Api.RemotingHelpers
{
    public enum RemotablePaymentProcessor
    {
        PaymentSystemKey,
        PaymentSystemName,
    }
}
