/*
 * Holds one product line of a preliminary order (dish, decimal amount, optional size and its
 * modifier items) and serializes it by hand without an Id. GetObjectData writes four keys and the
 * private constructor reads them back. The Modifiers list is written as one object, so the
 * formatter also serializes each modifier in it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10Preview1.Data.PreliminaryOrders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class PreliminaryOrderProductItem : IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem, ISerializable
    {
        public PreliminaryOrderProductItem()
        {
        }

        public IProduct Dish { get; set; }

        public decimal Amount { get; set; }

        public IProductSize ProductSize { get; set; }

        /// <summary>
        /// Modifiers has an internal setter, so only code in this assembly, such as the
        /// serialization constructor, assigns it; after the parameterless constructor it stays null
        /// until set.
        /// </summary>
        public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }

        private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
            // The decimal is stored exactly, so a fractional amount such as 0.5 round-trips
            // without rounding.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
            Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Dish", Dish);
            info.AddValue("Amount", Amount);
            info.AddValue("ProductSize", ProductSize);
            info.AddValue("Modifiers", Modifiers);
        }
    }
}
