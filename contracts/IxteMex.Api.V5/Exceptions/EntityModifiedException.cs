using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Exceptions
{
    /// <summary>
    /// The entity changed since the plug-in read it.
    /// </summary>
    [Serializable]
    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(IVersionedEntity entity, int actualRevision)
            : base("Entity was modified.")
        {
            Entity = entity;
            ActualRevision = actualRevision;
        }

        protected EntityModifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Entity = (IVersionedEntity)info.GetValue("Entity", typeof(IVersionedEntity));
            ActualRevision = (int)info.GetValue("ActualRevision", typeof(int));
        }

        public IVersionedEntity Entity { get; private set; }

        public int ActualRevision { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Entity", Entity);
            info.AddValue("ActualRevision", ActualRevision);
        }
    }
}
