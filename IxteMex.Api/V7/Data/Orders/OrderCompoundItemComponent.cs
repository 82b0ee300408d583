/*
 * Holds one component of a compound order item: the product, an optional custom name, price, cost,
 * result sum, an optional tax percent and its own list of modifiers. As an Entity it is identified
 * by the Guid given at construction, and that Id is written with the eight properties as nine
 * named entries. None of the money values is computed here, so ResultSum is stored as set and is
 * never derived from Price or the modifiers.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Api.Data;
    using IxteMexApiV7::IxteMex.Api.Data.Assortment;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;

    [Serializable]
    internal sealed class OrderCompoundItemComponent : Entity, IOrderCompoundItemComponent
    {
        /// <summary>
        /// Only the id is taken, and every other property keeps its default until it is set.
        /// </summary>
        public OrderCompoundItemComponent(Guid id) : base( id)
        {
        }

        #region IOrderCompoundItemComponent Members

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// Null means no tax percent was given, which differs from 0, and both survive
        /// serialization as they are.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Restores Id through the Entity constructor first and then the properties.
        /// ProductCustomName, TaxPercent, Product and Modifiers may come back null, while every
        /// decimal and bool entry must be present.
        /// </summary>
        private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
            : base( (Guid)info.GetValue( "Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue( "Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue( "ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue( "Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue( "IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue( "Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue( "ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue( "TaxPercent", typeof(decimal?));
            Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue( "Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "Id", Id);
            info.AddValue( "Product", Product);
            info.AddValue( "ProductCustomName", ProductCustomName);
            info.AddValue( "Price", Price);
            info.AddValue( "IsPricePredefined", IsPricePredefined);
            info.AddValue( "Cost", Cost);
            info.AddValue( "ResultSum", ResultSum);
            info.AddValue( "TaxPercent", TaxPercent);
            info.AddValue( "Modifiers", Modifiers);
        }

        #endregion
    }
}
