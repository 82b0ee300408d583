using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityUsingException : Exception
    {
        public EntityUsingException(string message)
            : base(message)
        {
        }

        public EntityUsingException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected EntityUsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
