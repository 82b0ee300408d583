using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotUseInactiveEntityException : Exception
    {
        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
