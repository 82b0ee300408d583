using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V4.Exceptions
{
    /// <summary>
    /// A payment type is configured wrongly.
    /// </summary>
    [Serializable]
    public class PaymentTypeConfigurationException : Exception
    {
        public PaymentTypeConfigurationException(Guid paymentTypeId, string message)
            : base(message)
        {
            PaymentTypeId = paymentTypeId;
        }

        protected PaymentTypeConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            PaymentTypeId = (Guid)info.GetValue("PaymentTypeId", typeof(Guid));
        }

        public Guid PaymentTypeId { get; private set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PaymentTypeId", PaymentTypeId);
        }
    }
}
