using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An entity cannot be used the way the operation asks.
    /// </summary>
    [Serializable]
    public class EntityUsingException : Exception
    {
        public EntityUsingException(Guid entityId, string format, params object[] args)
            : base(string.Format(format, args))
        {
            EntityId = entityId;
        }

        protected EntityUsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityId = (Guid)info.GetValue("EntityId", typeof(Guid));
        }

        public Guid EntityId { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EntityId", EntityId);
        }
    }
}
