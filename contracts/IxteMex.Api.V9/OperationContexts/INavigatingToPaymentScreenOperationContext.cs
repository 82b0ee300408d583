namespace IxteMex.Api.OperationContexts
{
    public interface INavigatingToPaymentScreenOperationContext
    {
    }
}
