using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityStubUsingException : Exception
    {
        public EntityStubUsingException(string message)
            : base(message)
        {
        }

        protected EntityStubUsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
