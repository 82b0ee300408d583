/*
 * Pairs a courier with a count of deliveries as a serializable data object. GetObjectData writes
 * the Courier reference and the count under fixed keys, and the private constructor reads them
 * back under the same keys.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class CourierWorkload : ICourierWorkload, ISerializable
    {
        public CourierWorkload() { }

        public IUser Courier { get; set; }

        public int DeliveriesCount { get; set; }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        CourierWorkload(SerializationInfo info, StreamingContext context)
        {
            // Courier is stored as part of the serialized object graph, so whatever object it
            // holds must itself be serializable for the formatter to succeed; a null courier
            // round-trips as null.
            Courier = (IUser)info.GetValue("Courier", typeof(IUser));
            DeliveriesCount = (int)info.GetValue("DeliveriesCount", typeof(int));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Courier", Courier);
            info.AddValue("DeliveriesCount", DeliveriesCount);
        }
    }
}
