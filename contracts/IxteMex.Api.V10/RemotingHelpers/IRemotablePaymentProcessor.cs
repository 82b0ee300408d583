namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotablePaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
    }
}
