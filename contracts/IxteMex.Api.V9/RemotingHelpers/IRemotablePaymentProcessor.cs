namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotablePaymentProcessor
    {
    }
}
