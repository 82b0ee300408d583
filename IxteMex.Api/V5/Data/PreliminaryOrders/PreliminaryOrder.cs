/*
 * Models an order record with a creation time, a text number, an origin name and a product list,
 * plus the Entity Id, all written to and read from SerializationInfo under matching names. The
 * private constructor passes the stored Id to the base and restores the four properties, and
 * GetObjectData writes the same five keys.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    [Serializable]
    internal sealed class PreliminaryOrder : IxteMex.Api.Data.Entity, IPreliminaryOrder, ISerializable
    {
		
        public PreliminaryOrder(Guid id) : base(id)
        {
        }
		
        public DateTime CreateTime { get; set; }
        
        /// <summary>
        /// Number here is a String, unlike the Int32 number of KitchenOrder, so any text, including
        /// null, round-trips unchanged.
        /// </summary>
        public String Number { get; set; }
        
        public String OriginName { get; set; }
        
        /// <summary>
        /// Only this assembly can assign the list. Each entry, such as a
        /// PreliminaryOrderProductItem, is serialized as its concrete object and must support
        /// serialization itself.
        /// </summary>
        public IReadOnlyList<IPreliminaryOrderProductItem> Products { get; internal set; }
        
        private PreliminaryOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
        
            this.Number = (String)info.GetValue("Number", typeof(String));
        
            this.OriginName = (String)info.GetValue("OriginName", typeof(String));
        
            this.Products = (IReadOnlyList<IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(IReadOnlyList<IPreliminaryOrderProductItem>));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            info.AddValue("Id", this.Id);
        
            info.AddValue("CreateTime", this.CreateTime);
        
            info.AddValue("Number", this.Number);
        
            info.AddValue("OriginName", this.OriginName);
        
            info.AddValue("Products", this.Products);
        }
    }
}
