using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Common;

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

        /// <summary>The entity read at one revision is at another now (V10's form; the editors' stub checks throw it).</summary>
        public EntityModifiedException(IVersionedEntity entity, int actualRevision)
            : this(entity.Id, string.Format("Entity {0} was modified: revision {1}, actual revision {2}.", entity.Id, entity.Revision, actualRevision))
        {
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
