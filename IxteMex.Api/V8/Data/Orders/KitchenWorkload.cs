/*
 * Reports a cooking place type's kitchen workload in minutes and its cook count as a serializable
 * data object. GetObjectData writes the three properties under keys named after them, and the
 * private constructor reads the same keys back.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class KitchenWorkload : IKitchenWorkload, ISerializable
    {
        public KitchenWorkload() { }

        public ICookingPlaceType CookingPlaceType { get; set; }

        public int KitchenWorkloadInMinutes { get; set; }

        public int CookCount { get; set; }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        KitchenWorkload(SerializationInfo info, StreamingContext context)
        {
            // The cooking place type is restored from the serialized graph, so the object it held
            // must itself be serializable; null round-trips as null.
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            // Both counts are unboxed from stored ints, and no range is checked, so zero or
            // negative values pass through unchanged.
            KitchenWorkloadInMinutes = (int)info.GetValue("KitchenWorkloadInMinutes", typeof(int));
            CookCount = (int)info.GetValue("CookCount", typeof(int));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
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
