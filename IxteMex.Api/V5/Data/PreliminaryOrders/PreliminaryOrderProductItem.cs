/*
 * Models a product line of a preliminary order: the dish, a decimal amount, the chosen size and a
 * nested modifier list, stored as four named values with no Id. GetObjectData writes the modifier
 * list as one value, and the formatter then serializes each modifier entry through its own
 * serialization.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders;
using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.PreliminaryOrders
{
    [Serializable]
    internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem, ISerializable
    {
		
        public PreliminaryOrderProductItem()
        {
        }
		
        public IProduct Dish { get; set; }
        
        public Decimal Amount { get; set; }
        
        /// <summary>
        /// When unset, ProductSize is null and round-trips as null.
        /// </summary>
        public IProductSize ProductSize { get; set; }
        
        /// <summary>
        /// The setter is internal, so only this assembly assigns the modifier list; outside code
        /// reads it through the interface.
        /// </summary>
        public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }
        
        private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
        {
        
            this.Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
        
            this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
        
            this.ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
        
            this.Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // Key names must match those read in the constructor. Order does not matter because
            // values are looked up by name.
            info.AddValue("Dish", this.Dish);
        
            info.AddValue("Amount", this.Amount);
        
            info.AddValue("ProductSize", this.ProductSize);
        
            info.AddValue("Modifiers", this.Modifiers);
        }
    }
}
