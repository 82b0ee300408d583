/*
 * Represents a modifier line on an order item, keyed by the Guid given to Entity, with its product
 * or product group, amount, price, cost, result sum and deletion state. The owning
 * IOrderItemProduct is fixed at construction and has only a private setter. Serialization is by
 * hand: GetObjectData writes Id, the owner and every property under named keys. The private
 * constructor reads Id into the base constructor, then the rest.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class OrderItemModifier : Entity, IOrderItemModifier, ISerializable
    {
        /// <summary>
        /// The owner is passed in here because OrderItemProduct has no public setter. This
        /// constructor and deserialization are the only places it is assigned.
        /// </summary>
        public OrderItemModifier(Guid id, IOrderItemProduct orderItemProduct) : base(id)
        {
            OrderItemProduct = orderItemProduct;
        }

        public IProduct Product { get; set; }

        public IProductGroup ProductGroup { get; set; }

        public decimal Amount { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IOrderItemProduct OrderItemProduct { get; private set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private OrderItemModifier(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Entries are found by key, so reading the owner first does not depend on write order,
            // but the key names must match those in GetObjectData.
            OrderItemProduct = (IOrderItemProduct)info.GetValue("OrderItemProduct", typeof(IOrderItemProduct));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            // Writing the owner reference puts that order item product into the same serialized
            // graph as this modifier.
            info.AddValue("OrderItemProduct", OrderItemProduct);
            info.AddValue("Product", Product);
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Amount", Amount);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }
    }
}
