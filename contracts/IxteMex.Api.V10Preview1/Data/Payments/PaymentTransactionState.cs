using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class PaymentTransactionState
    {
    }
}
