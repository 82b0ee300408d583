/*
 * Represents an order being cooked: a number, table, waiter, order type, list of cooking items,
 * priority settings, external origin data and a revision, plus the Guids BaseOrderId and an
 * optional GroupKitchenOrderId. Serialization goes through ISerializable: GetObjectData writes
 * fifteen keys and the private constructor reads all of them, passing Id to the Entity base first.
 * Nested objects such as the table, waiter and items are serialized as part of the same graph. A
 * new property must be added to both methods under the same key, or its value is lost or the read
 * throws.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using System.Runtime.Serialization;

namespace IxteMex.Api.V8.Data.Kitchen
{
    /// <summary>
    /// Готовящийся заказ
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrder : Entity, IKitchenOrder, ISerializable
    {
        /// <summary>
        /// Sets only the Id; the Items list and all references stay null until assigned.
        /// </summary>
        public KitchenOrder(Guid id)
            : base(id)
        {
        }

        public int Number { get; set; }

        public ITable Table { get; set; }

        public IUser Waiter { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly assigns the list.
        /// </summary>
        public IReadOnlyList<IKitchenOrderCookingItem> Items { get; internal set; }

        public Guid BaseOrderId { get; set; }

        public IOrderType OrderType { get; set; }

        /// <summary>
        /// A boolean flag kept alongside the integer CookingPriority; they are stored under
        /// separate keys and nothing in this class ties one to the other.
        /// </summary>
        public Boolean IsTopCookingPriority { get; set; }

		public Int32 CookingPriority { get; set; }

        public string TabName { get; set; }

        public string OriginName { get; set; }
        public string ExternalNumber { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from Guid.Empty across a round trip.
        /// </summary>
        public Guid? GroupKitchenOrderId { get; set; }
        public bool IsExternal { get; set; }
        public int Revision { get; set; }

        // Special deserialization constructor
        private KitchenOrder(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid))) {
            Number = (int)info.GetValue("Number", typeof(int));
            Table = (ITable)info.GetValue("Table", typeof(ITable));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
            // The cast succeeds only if the serialized list object implements IReadOnlyList of
            // IKitchenOrderCookingItem.
            Items = (IReadOnlyList<IKitchenOrderCookingItem>)info.GetValue("Items", typeof(IReadOnlyList<IKitchenOrderCookingItem>));
            BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
            OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
            IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
            TabName = (string)info.GetValue("TabName", typeof(string));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
            // Read with typeof(Guid?), so a stored null comes back as null.
            GroupKitchenOrderId = (Guid?)info.GetValue("GroupKitchenOrderId", typeof(Guid?));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
        )]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Rejects a null info before any AddValue call.
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("Table", Table);
            info.AddValue("Waiter", Waiter);
            info.AddValue("Items", Items);
            info.AddValue("BaseOrderId", BaseOrderId);
            info.AddValue("OrderType", OrderType);
            info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
            info.AddValue("CookingPriority", CookingPriority);
            info.AddValue("TabName", TabName);
            info.AddValue("OriginName", OriginName);
            info.AddValue("ExternalNumber", ExternalNumber);
            // A null GroupKitchenOrderId is added as null and read back as null by the
            // constructor.
            info.AddValue("GroupKitchenOrderId", GroupKitchenOrderId);
            info.AddValue("IsExternal", IsExternal);
            info.AddValue("Revision", Revision);
        }

        #region IEntity Members
        /// <summary>
        /// Forwards to the inherited Id for callers that hold the object as IEntity.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
        #endregion Members
    }
}
