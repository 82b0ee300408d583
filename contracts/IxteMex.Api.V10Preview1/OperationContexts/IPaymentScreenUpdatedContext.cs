namespace IxteMex.Api.OperationContexts
{
    public interface IPaymentScreenUpdatedContext
    {
    }
}
