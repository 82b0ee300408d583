using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityModifiedException : FrontApiException
    {
        protected EntityModifiedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public EntityModifiedException(Guid entityId, string message) : base(message) { EntityId = entityId; }
        /// <summary>The entity read at one revision is at another now (as V10's; the editors' revision checks throw it).</summary>
        public EntityModifiedException(IVersionedEntity entity, int actualRevision)
            : this(entity.Id, string.Format("Entity {0} was modified: revision {1}, actual revision {2}.", entity.Id, entity.Revision, actualRevision)) { }
        public Guid EntityId { get; }
    }
}
