using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class PaymentSystemRestrictedException : Exception
    {
        protected PaymentSystemRestrictedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
