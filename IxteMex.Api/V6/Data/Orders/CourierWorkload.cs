/*
 * Holds a courier together with a count of deliveries and serializes both by hand through
 * ISerializable under the keys "Courier" and "DeliveriesCount".
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.V6.Data.Security;

namespace IxteMex.Api.V6.Data.Orders
{
    [Serializable]
    internal sealed class CourierWorkload : ICourierWorkload, ISerializable
    {
        public CourierWorkload() { }

        /// <summary>
        /// Called by the formatter during deserialization; the keys must match those written in
        /// GetObjectData, or GetValue throws.
        /// </summary>
        private CourierWorkload(SerializationInfo info, StreamingContext context)
        {
            Courier = (IUser) info.GetValue("Courier", typeof(IUser));
            DeliveriesCount = (int) info.GetValue("DeliveriesCount", typeof(int));
        }

        /// <summary>
        /// The link demand limits callers to code granted the serialization formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Courier", Courier);
            info.AddValue("DeliveriesCount", DeliveriesCount);
        }

        public IUser Courier { get; set; }

        public int DeliveriesCount { get; set; }
    }
}
