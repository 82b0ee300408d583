using System;

namespace IxteMex.Api.Exceptions
{
    public class PaymentActionFailedException : Exception
    {
        public object KeepInOrder { get; set; }
    }
}
