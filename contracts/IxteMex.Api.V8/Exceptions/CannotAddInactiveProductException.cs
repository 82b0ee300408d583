using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotAddInactiveProductException : Exception
    {
        public CannotAddInactiveProductException(string message)
            : base(message)
        {
        }

        protected CannotAddInactiveProductException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
