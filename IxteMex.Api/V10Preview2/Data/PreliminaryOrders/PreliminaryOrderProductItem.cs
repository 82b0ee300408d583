/*
 * Holds one product line of a preliminary order, with the product, a decimal amount, an optional
 * size and a list of modifier lines, and implements IPreliminaryOrderProductItem. Serialization
 * writes the product, size and modifier list as objects in the graph, and each modifier serializes
 * itself through its own GetObjectData.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10Preview2.Data.PreliminaryOrders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem
    {
        public PreliminaryOrderProductItem()
        {
        }

        public IProduct Dish { get; set; }

        /// <summary>
        /// A decimal, so a quantity such as 1.5 survives the round trip exactly, while the modifier
        /// amount only holds whole numbers.
        /// </summary>
        public decimal Amount { get; set; }

        public IProductSize ProductSize { get; set; }

        /// <summary>
        /// Only code in this assembly can replace the list; outside callers get a read-only view.
        /// </summary>
        public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }

    #region Serialization
        /// <summary>
        /// Dish, ProductSize and Modifiers may come back null if null was written. Amount must be a
        /// stored decimal.
        /// </summary>
        private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
            Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
        }

        /// <summary>
        /// Writes all four keys the constructor reads. Key names, not order, link the two sides.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Dish", Dish);
            info.AddValue("Amount", Amount);
            info.AddValue("ProductSize", ProductSize);
            info.AddValue("Modifiers", Modifiers);
        }
    #endregion
    }
}
