using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class CannotUseInactiveEntityException : FrontApiException
    {
        public CannotUseInactiveEntityException(Guid entityId, string entityTypeName)
            : base($"{entityTypeName} {entityId} is inactive and cannot be used.")
        {
            EntityId = entityId;
        }

        protected CannotUseInactiveEntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityId = (Guid)info.GetValue(nameof(EntityId), typeof(Guid));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(EntityId), EntityId);
        }

        public Guid EntityId { get; }
    }
}
