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

        public CannotUseInactiveEntityException(Guid entityId, string message)
            : base(message)
        {
            EntityId = entityId;
        }

        public Guid EntityId { get; }

        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
