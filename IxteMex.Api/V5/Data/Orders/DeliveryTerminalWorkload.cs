/*
 * Bundles a list of kitchen workloads, a list of courier workloads and a peak-time flag, and
 * round-trips them through .NET runtime serialization under "KitchenWorkload", "CourierWorkload"
 * and "IsTimePeak". The list items are typed by interface. KitchenWorkload and CourierWorkload in
 * this folder implement those interfaces and serialize themselves the same way, so any such item
 * is written by its own GetObjectData and restored by its own constructor.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, ISerializable
    {
        public DeliveryTerminalWorkload() { }

        #region IDeliveryTerminalWorkload Members

        /// <summary>
        /// Internal setters let code in this assembly, including the deserialization constructor,
        /// assign the lists. A list never assigned is null and is restored as null.
        /// </summary>
        public IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

        public IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

        public bool IsTimePeak { get; set; }
        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("KitchenWorkload", KitchenWorkload);
            info.AddValue("CourierWorkload", CourierWorkload);
            info.AddValue("IsTimePeak", IsTimePeak);
        }

        private DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
        {
            KitchenWorkload = (IReadOnlyList<IKitchenWorkload>) info.GetValue("KitchenWorkload",
                typeof (IReadOnlyList<IKitchenWorkload>));
            CourierWorkload = (IReadOnlyList<ICourierWorkload>) info.GetValue("CourierWorkload",
                typeof (IReadOnlyList<ICourierWorkload>));
            // Unboxing null to bool would throw, but GetObjectData always writes a bool under
            // "IsTimePeak".
            IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
        }

        #endregion
    }
}
