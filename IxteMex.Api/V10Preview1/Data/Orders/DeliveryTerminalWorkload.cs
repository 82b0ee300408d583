/*
 * Holds a delivery terminal's workload as three serializable classes: per-kitchen-group workload,
 * per-courier delivery counts and a peak-time flag. DeliveryTerminalWorkload holds lists of
 * IKitchenWorkload and ICourierWorkload, which KitchenWorkload and CourierWorkload implement
 * below. Each class writes its properties in GetObjectData and reads them back by the same keys in
 * a private constructor. Serializing the outer object therefore takes the formatter into the list
 * objects and their elements.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;

    /// <summary>
    /// Информация о загруженности поставщика с типом "Доставка"
    /// <para>Наличие информации о курьерах определяется настройкой QueueDispatcherSettings.ShowDriversWorkloadOnDeliveryTerminal 
    /// и параметрами кухонной группы (IKitchenWorkload.CookingPlaceType.PeopleInCountMax, IKitchenWorkload.CookingPlaceType.OrdersInCountMax)</para> 
    /// </summary>
    [Serializable]
    internal sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload, ISerializable
    {
        /// <summary>
        /// Leaves both lists null and IsTimePeak false until they are set; the list setters are
        /// internal, so only this assembly can fill them.
        /// </summary>
        public DeliveryTerminalWorkload()
        {
        }

        /// <summary>
        /// Информация о загруженности кухонных групп
        /// </summary>
        public IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

        /// <summary>
        /// Информация о подготовке заказов для курьерских групп
        /// </summary>
        public IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

        /// <summary>
        /// Флаг времени загруженности
        /// </summary>
        public bool IsTimePeak { get; set; }

        /// <summary>
        /// Only the formatter uses this constructor. Each key must match one written by
        /// GetObjectData, or GetValue throws SerializationException.
        /// </summary>
        private DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
        {
            // The list returns as whatever object was written; requesting the interface type does
            // not turn it into another list type.
            KitchenWorkload = (IReadOnlyList<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(IReadOnlyList<IKitchenWorkload>));
            CourierWorkload = (IReadOnlyList<ICourierWorkload>)info.GetValue("CourierWorkload", typeof(IReadOnlyList<ICourierWorkload>));
            IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
        }

        /// <summary>
        /// The immediate caller needs the SerializationFormatter permission. The null check gives
        /// an ArgumentNullException instead of failing on the first AddValue.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // A null list is written as null and read back as null, not as an empty list, so
            // readers of a deserialized instance still see null.
            info.AddValue("KitchenWorkload", KitchenWorkload);
            info.AddValue("CourierWorkload", CourierWorkload);
            info.AddValue("IsTimePeak", IsTimePeak);
        }
    }

    /// <summary>
    /// Информация о загруженности кухонной группы
    /// </summary>
    [Serializable]
    internal sealed class KitchenWorkload : IKitchenWorkload, ISerializable
    {
        /// <summary>
        /// Leaves CookingPlaceType null and both counts at zero.
        /// </summary>
        public KitchenWorkload()
        {
        }

        /// <summary>
        /// Кухонная группа
        /// </summary>
        public ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Кухонная загруженность в минутах
        /// </summary>
        public int KitchenWorkloadInMinutes { get; set; }

        /// <summary>
        /// Количество активных поваров
        /// </summary>
        public int CookCount { get; set; }

        /// <summary>
        /// Reads the three values that GetObjectData stores. For example, a group with
        /// KitchenWorkloadInMinutes 15 and CookCount 3 comes back with 15 and 3, and the referenced
        /// cooking place type is restored with it.
        /// </summary>
        private KitchenWorkload(SerializationInfo info, StreamingContext context)
        {
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            KitchenWorkloadInMinutes = (int)info.GetValue("KitchenWorkloadInMinutes", typeof(int));
            CookCount = (int)info.GetValue("CookCount", typeof(int));
        }

        /// <summary>
        /// Writes under the same three keys the private constructor reads; renaming a key on one
        /// side alone breaks the round trip.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("KitchenWorkloadInMinutes", KitchenWorkloadInMinutes);
            info.AddValue("CookCount", CookCount);
        }
    }

    /// <summary>
    /// Информация о загруженности курьера
    /// </summary>
    [Serializable]
    internal sealed class CourierWorkload : ICourierWorkload, ISerializable
    {
        /// <summary>
        /// Leaves Courier null and DeliveriesCount zero.
        /// </summary>
        public CourierWorkload()
        {
        }

        /// <summary>
        /// Курьер
        /// </summary>
        public IUser Courier { get; set; }

        /// <summary>
        /// Количество назначенных доставок
        /// </summary>
        public int DeliveriesCount { get; set; }

        /// <summary>
        /// Restores the courier reference and the delivery count by the keys GetObjectData uses.
        /// </summary>
        private CourierWorkload(SerializationInfo info, StreamingContext context)
        {
            Courier = (IUser)info.GetValue("Courier", typeof(IUser));
            DeliveriesCount = (int)info.GetValue("DeliveriesCount", typeof(int));
        }

        /// <summary>
        /// Uses the same permission demand and null check as the other GetObjectData methods in
        /// this file.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Courier", Courier);
            info.AddValue("DeliveriesCount", DeliveriesCount);
        }
    }
}
