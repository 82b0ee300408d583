using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class DefaultNonCashPaymentTypeNotConfiguredException : Exception
    {
        protected DefaultNonCashPaymentTypeNotConfiguredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
