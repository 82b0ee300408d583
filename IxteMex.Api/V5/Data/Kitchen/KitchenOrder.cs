/*
 * Models a kitchen order with its number, table, waiter, order type, base order id and cooking
 * items, and serializes them by name. GetObjectData stores seven values including Id, and the
 * private constructor restores them, passing Id to the Entity base. Types from the aliased
 * assembly carry the IxteMexApiV5:: prefix so each name binds to that assembly.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrder : IxteMex.Api.Data.Entity, IKitchenOrder, ISerializable
    {
		
        public KitchenOrder(Guid id) : base(id)
        {
        }
		
        public System.Int32 Number { get; set; }
        
        public IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable Table { get; set; }
        
        public IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser Waiter { get; set; }
        
        /// <summary>
        /// Only code in this assembly can replace the list, and outside callers see it read-only.
        /// Entries may be KitchenOrderItemProduct, which also implements IKitchenOrderCookingItem.
        /// </summary>
        public IReadOnlyList<IKitchenOrderCookingItem> Items { get; internal set; }
        
        public System.Guid BaseOrderId { get; set; }
        
        public IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType Type { get; set; }
        
        /// <summary>
        /// The formatter reaches this private constructor by reflection. Because the class is
        /// sealed, it needs no protected constructor for subclasses.
        /// </summary>
        private KitchenOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.Number = (Int32)info.GetValue("Number", typeof(Int32));
        
            this.Table = (ITable)info.GetValue("Table", typeof(ITable));
        
            this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        
            this.Items = (IReadOnlyList<IKitchenOrderCookingItem>)info.GetValue("Items", typeof(IReadOnlyList<IKitchenOrderCookingItem>));
        
            this.BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
        
            this.Type = (IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType)info.GetValue("Type", typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("Id", this.Id);
        
            info.AddValue("Number", this.Number);
        
            // Table, Waiter, Items and Type are stored as whatever objects stand behind the
            // interfaces, so each of those must itself be serializable or serializing the order
            // fails.
            info.AddValue("Table", this.Table);
        
            info.AddValue("Waiter", this.Waiter);
        
            info.AddValue("Items", this.Items);
        
            info.AddValue("BaseOrderId", this.BaseOrderId);
        
            info.AddValue("Type", this.Type);
        }
    }
}
