/*
 * Records a workload in minutes and a cook count for one cooking place type, and serializes them
 * by hand. GetObjectData writes the three properties under named keys, and the private constructor
 * reads them back. DeliveryTerminalWorkload holds a list of these.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class KitchenWorkload : IKitchenWorkload, ISerializable
    {
        public KitchenWorkload() { }

        public ICookingPlaceType CookingPlaceType { get; set; }

        public int KitchenWorkloadInMinutes { get; set; }

        public int CookCount { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private KitchenWorkload(SerializationInfo info, StreamingContext context)
        {
            // Keys are matched by name, so the read order here is not tied to the write order. A
            // workload of 45 minutes with 3 cooks is written and read back as 45 and 3.
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            KitchenWorkloadInMinutes = (int)info.GetValue("KitchenWorkloadInMinutes", typeof(int));
            CookCount = (int)info.GetValue("CookCount", typeof(int));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("KitchenWorkloadInMinutes", KitchenWorkloadInMinutes);
            info.AddValue("CookCount", CookCount);
        }
    }
}
