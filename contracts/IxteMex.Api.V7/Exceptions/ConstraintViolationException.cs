using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class ConstraintViolationException : Exception
    {
        public ConstraintViolationException(string message)
            : base(message)
        {
        }

        public ConstraintViolationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected ConstraintViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
