using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotUseInactiveEntityException : Exception
    {
        public CannotUseInactiveEntityException(string message)
            : base(message)
        {
        }

        public CannotUseInactiveEntityException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
