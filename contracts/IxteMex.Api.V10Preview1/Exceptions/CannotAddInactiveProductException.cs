using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotAddInactiveProductException : FrontApiException
    {
        public CannotAddInactiveProductException(IProduct apiModifier) : base() { }
        protected CannotAddInactiveProductException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
