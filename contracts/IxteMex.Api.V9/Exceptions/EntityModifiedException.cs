using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : FrontApiException
    {
        public EntityModifiedException(Guid entityId, string message)
            : base(message)
        {
            EntityId = entityId;
        }

        protected EntityModifiedException(SerializationInfo info, StreamingContext context)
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
