using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Exceptions
{
    /// <summary>
    /// No entity of the type has the id.
    /// </summary>
    [Serializable]
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid entityId, Type entityType)
            : base("Entity not found.")
        {
            EntityId = entityId;
            EntityType = entityType;
        }

        public EntityNotFoundException(Guid entityId, string format, params object[] args)
            : base(string.Format(format, args))
        {
            EntityId = entityId;
        }

        protected EntityNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityId = (Guid)info.GetValue("EntityId", typeof(Guid));
            EntityType = (Type)info.GetValue("EntityType", typeof(Type));
        }

        public Guid EntityId { get; private set; }

        public Type EntityType { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EntityId", EntityId);
            info.AddValue("EntityType", EntityType);
        }
    }
}
