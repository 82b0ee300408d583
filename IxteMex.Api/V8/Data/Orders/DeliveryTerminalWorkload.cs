/*
 * Groups per-kitchen and per-courier workload lists with a time-peak flag for serialization. Only
 * this assembly can assign the two lists, either through their internal setters or through the
 * private constructor that reads back the three keys GetObjectData writes.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, ISerializable
    {
        public DeliveryTerminalWorkload() { }

        public IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

        public IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

        public bool IsTimePeak { get; set; }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
        {
            // The deserialized collection is cast back to the read-only interface, so whatever
            // list type was written comes back as that type; a null list is stored and restored as
            // null.
            KitchenWorkload = (IReadOnlyList<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(IReadOnlyList<IKitchenWorkload>));
            CourierWorkload = (IReadOnlyList<ICourierWorkload>)info.GetValue("CourierWorkload", typeof(IReadOnlyList<ICourierWorkload>));
            IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if( info == null )
                throw new ArgumentNullException("info");

            // Each list is written together with all its elements, so the list type and every
            // element must be serializable or the formatter fails.
            info.AddValue("KitchenWorkload", KitchenWorkload);
            info.AddValue("CourierWorkload", CourierWorkload);
            info.AddValue("IsTimePeak", IsTimePeak);

        }
    }
}
