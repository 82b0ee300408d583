using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The entity was changed by someone else since the plug-in read it.
    /// </summary>
    [Serializable]
    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(IVersionedEntity entity, int actualRevision)
            : base(string.Format("Entity {0} was modified: revision {1}, actual revision {2}.", entity?.Id, entity?.Revision, actualRevision))
        {
        }

        public EntityModifiedException(Guid entityId, string message)
            : base(message)
        {
        }

        protected EntityModifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
