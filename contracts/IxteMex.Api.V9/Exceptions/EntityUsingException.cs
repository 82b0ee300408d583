using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    public class EntityUsingException : FrontApiException
    {
        private static string Format(string messageFormat, object[] args)
        {
            return args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args);
        }

        public EntityUsingException(Guid entityId, string messageFormat, params object[] args)
            : base(Format(messageFormat, args))
        {
            EntityId = entityId;
        }

        protected EntityUsingException(SerializationInfo info, StreamingContext context)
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
