namespace IxteMex.Api.RemotingHelpers
{
    public class RemotablePaymentProcessor
    {
        public string PaymentSystemKey { get; set; }

        public string PaymentSystemName { get; set; }
    }
}
