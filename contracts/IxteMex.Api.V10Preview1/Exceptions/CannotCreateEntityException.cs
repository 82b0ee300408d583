using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotCreateEntityException : FrontApiException
    {
        public CannotCreateEntityException() { }
        protected CannotCreateEntityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
