using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityNotFoundException : FrontApiException
    {
        private static string Format(string messageFormat, object[] args)
        {
            return args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args);
        }

        public EntityNotFoundException(Guid? entityId, Type entityType)
            : base($"Entity {entityType?.Name} with id {entityId} is not found.")
        {
            EntityId = entityId;
        }

        public EntityNotFoundException(Guid? entityId, string messageFormat, params object[] args)
            : base(Format(messageFormat, args))
        {
            EntityId = entityId;
        }

        protected EntityNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityId = (Guid?)info.GetValue(nameof(EntityId), typeof(Guid?));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(EntityId), EntityId, typeof(Guid?));
        }

        public Guid? EntityId { get; }
    }
}
