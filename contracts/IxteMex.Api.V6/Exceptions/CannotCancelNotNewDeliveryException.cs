using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// Only a new delivery can be cancelled.
    /// </summary>
    [Serializable]
    public class CannotCancelNotNewDeliveryException : Exception
    {
        public CannotCancelNotNewDeliveryException(Guid deliveryId)
            : base("Only a new delivery can be cancelled.")
        {
            DeliveryId = deliveryId;
        }

        protected CannotCancelNotNewDeliveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
        }

        public Guid DeliveryId { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("DeliveryId", DeliveryId);
        }
    }
}
