/*
 * Bundles per-kitchen workloads with a courier count and a time-peak flag, and serializes them by
 * hand. The constructor starts KitchenWorkload as an empty list behind a private setter.
 * GetObjectData stores the list and both scalars under named keys, and the private constructor
 * reads them back, so each key must match on both sides.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, ISerializable
    {
        public DeliveryTerminalWorkload()
        {
            KitchenWorkload = new List<IKitchenWorkload>();
        }

        public List<IKitchenWorkload> KitchenWorkload { get; private set; }

        public int CouriersCount { get; set; }

        public bool IsTimePeak { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
        {
            // The deserialized list takes the place of the empty one the public constructor would
            // have made, because that constructor does not run on this path.
            KitchenWorkload = (List<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(List<IKitchenWorkload>));
            CouriersCount = (int)info.GetValue("CouriersCount", typeof(int));
            IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("KitchenWorkload", KitchenWorkload);
            info.AddValue("CouriersCount", CouriersCount);
            info.AddValue("IsTimePeak", IsTimePeak);
        }
    }
}
