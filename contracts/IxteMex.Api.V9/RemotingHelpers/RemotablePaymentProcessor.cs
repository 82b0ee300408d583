namespace IxteMex.Api.RemotingHelpers
{
    public class RemotablePaymentProcessor
    {
    }
}
