using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(string message)
            : base(message)
        {
        }

        public EntityModifiedException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected EntityModifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
