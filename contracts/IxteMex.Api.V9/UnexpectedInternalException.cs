using System;
using System.Runtime.Serialization;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api
{
    [Serializable]
    public class UnexpectedInternalException : FrontApiException
    {
        public UnexpectedInternalException(string message)
            : base(message)
        {
        }

        protected UnexpectedInternalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
