using System;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentActionFailedExceptionReason
    {
    }
}
