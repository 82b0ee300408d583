namespace IxteMex.Api.OperationContexts
{
    public enum PaymentScreenUpdatedContext
    {
    }
}
