namespace IxteMex.Api.OperationContexts
{
    public class PaymentScreenGuestInfo
    {
    }
}
