using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// No entity of the type has the id.
    /// </summary>
    [Serializable]
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid entityId, Type entityType)
            : base(string.Format("Entity {0} with id {1} not found.", entityType?.Name, entityId))
        {
        }

        public EntityNotFoundException(Guid entityId, string message, params object[] args)
            : base(args.Length == 0 ? message : string.Format(message, args))
        {
        }

        protected EntityNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
