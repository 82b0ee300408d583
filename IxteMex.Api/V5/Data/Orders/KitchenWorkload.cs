/*
 * Records a cooking place type with a workload figure in minutes and a cook count, and round-trips
 * all three through .NET runtime serialization. GetObjectData and the private constructor use the
 * same key names for each value.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class KitchenWorkload : IKitchenWorkload, ISerializable
    {
        public KitchenWorkload() { }

        #region IKitchenWorkload Members

        /// <summary>
        /// Stored by reference. When the value is a CookingPlaceType, that object writes its own
        /// "Id" and "Name" during the same serialization.
        /// </summary>
        public ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Plain ints with no range check, so 0 or a negative value is stored and restored
        /// unchanged.
        /// </summary>
        public int KitchenWorkloadInMinutes { get; set; }

        public int CookCount { get; set; }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("KitchenWorkloadInMinutes", KitchenWorkloadInMinutes);
            info.AddValue("CookCount", CookCount);
        }

        private KitchenWorkload(SerializationInfo info, StreamingContext context)
        {
            // Reads each key by the name GetObjectData used, and a missing key throws
            // SerializationException.
            CookingPlaceType = (ICookingPlaceType) info.GetValue("CookingPlaceType", typeof (ICookingPlaceType));
            KitchenWorkloadInMinutes = (int) info.GetValue("KitchenWorkloadInMinutes", typeof (int));
            CookCount = (int) info.GetValue("CookCount", typeof (int));
        }

        #endregion
    }
}
