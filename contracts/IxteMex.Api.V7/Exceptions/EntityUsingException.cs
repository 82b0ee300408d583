using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The entity with the id is in use and cannot be changed so.
    /// </summary>
    [Serializable]
    public class EntityUsingException : Exception
    {
        public EntityUsingException(Guid entityId, string message, params object[] args)
            : base(args.Length == 0 ? message : string.Format(message, args))
        {
        }

        protected EntityUsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
