using System;

namespace IxteMex.Api.Common
{
    public class PaymentActionFailedException : Exception
    {
    }
}
