/*
 * Holds a kitchen order's data (number, table, waiter, cooking items, base order id, order type
 * and priority flags) as a serializable entity whose interface types come from the assembly
 * referenced under the IxteMexApiV7 alias. A formatter calls GetObjectData to write each property
 * under a string key. It later calls the private constructor, which reads the same keys back, so
 * the two lists of keys must stay in step.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V7.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrder : Entity, IKitchenOrder, ISerializable, IEntity
    {
        /// <summary>
        /// The id is handed to the Entity base, which holds it; every other property starts at its
        /// default (null, zero or false) until a caller sets it.
        /// </summary>
        public KitchenOrder(Guid id) : base(id)
        {
        }

        public int Number { get; set; }
        public ITable Table { get; set; }
        public IUser Waiter { get; set; }
        /// <summary>
        /// Only code in this assembly can assign the list. It stays null until assigned, and in
        /// that case it is written and restored as null.
        /// </summary>
        public IReadOnlyList<IKitchenOrderCookingItem> Items { get; internal set; }
        public Guid BaseOrderId { get; set; }

        public IOrderType OrderType { get; set; }

        public bool IsTopCookingPriority { get; set; }

        public int CookingPriority { get; set; }

        /// <summary>
        /// Explicit implementation that returns the inherited Id, so callers going through IEntity
        /// see the same value as the base class.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #region Serialization

        /// <summary>
        /// Runs during deserialization. The Id is read inside the base-constructor call because
        /// Entity takes it as its argument. Reads are by name, so their order doesn't matter, but a
        /// key absent from the stream makes GetValue throw.
        /// </summary>
        private KitchenOrder(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Number = (int) info.GetValue("Number", typeof (int));
            Table = (ITable) info.GetValue("Table", typeof (ITable));
            Waiter = (IUser) info.GetValue("Waiter", typeof (IUser));
            Items = (IReadOnlyList<IKitchenOrderCookingItem>) info.GetValue("Items", typeof (IReadOnlyList<IKitchenOrderCookingItem>));
            BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
            OrderType = (IOrderType) info.GetValue("OrderType", typeof (IOrderType));
            IsTopCookingPriority = (bool) info.GetValue("IsTopCookingPriority", typeof (bool));
            CookingPriority = (int) info.GetValue("CookingPriority", typeof (int));
        }

        /// <summary>
        /// Callers that link to this method must hold the serialization formatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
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
        }

        #endregion
    }
}
