using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.OperationContexts
{
    public interface INavigatingToPaymentScreenOperationContext
    {
        ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }
    }
}
