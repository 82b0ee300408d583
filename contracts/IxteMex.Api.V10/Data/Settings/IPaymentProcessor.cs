namespace IxteMex.Api.Data.Settings
{
    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }
    }
}
