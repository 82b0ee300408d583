using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V4.Editors.Stubs;

namespace IxteMex.Api.V4.Exceptions
{
    /// <summary>
    /// The entity changed since the plug-in read it.
    /// </summary>
    [Serializable]
    public class EntityModifiedException : Exception
    {
        public EntityModifiedException(ExistingEntityStub entityStub, int actualRevision)
            : base("Entity was modified.")
        {
            EntityStub = entityStub;
            ActualRevision = actualRevision;
        }

        protected EntityModifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntityStub = (ExistingEntityStub)info.GetValue("EntityStub", typeof(ExistingEntityStub));
            ActualRevision = (int)info.GetValue("ActualRevision", typeof(int));
        }

        public ExistingEntityStub EntityStub { get; private set; }

        public int ActualRevision { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EntityStub", EntityStub);
            info.AddValue("ActualRevision", ActualRevision);
        }
    }
}
