using System;

namespace IxteMex.Api.OperationContexts
{
    [Serializable]
    public class PaymentScreenUpdatedContext
    {
    }
}
