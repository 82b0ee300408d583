namespace IxteMex.Api
{
    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }
    }
}
