using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// An inactive entity was used.
    /// </summary>
    [Serializable]
    public class CannotUseInactiveEntityException : Exception
    {
        public CannotUseInactiveEntityException(Guid entityId, string entityType)
            : base(entityType + " is inactive.")
        {
            EntityId = entityId;
            EntityType = entityType;
        }

        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityId = (Guid)info.GetValue("EntityId", typeof(Guid));
            EntityType = (string)info.GetValue("EntityType", typeof(string));
        }

        public Guid EntityId { get; private set; }

        public string EntityType { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EntityId", EntityId);
            info.AddValue("EntityType", EntityType);
        }
    }
}
