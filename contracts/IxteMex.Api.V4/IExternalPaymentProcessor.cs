namespace IxteMex.Api.V4
{
    public interface IExternalPaymentProcessor
    {

    }
}
