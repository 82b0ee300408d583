/*
 * Holds one modifier line of a preliminary order, made of a product, an integer amount and a child
 * flag, and implements IPreliminaryOrderModifierItem. PreliminaryOrderProductItem keeps a list of
 * these, so they are serialized inside each product line's graph.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10Preview2.Data.PreliminaryOrders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class PreliminaryOrderModifierItem : IPreliminaryOrderModifierItem
    {
        public PreliminaryOrderModifierItem()
        {
        }

        public IProduct Dish { get; set; }

        /// <summary>
        /// A whole-number count, unlike the decimal amount on the product line. A fractional
        /// quantity cannot be held here.
        /// </summary>
        public int Amount { get; set; }

        public bool IsChildModifier { get; set; }

        #region Serialization

        /// <summary>
        /// Dish may come back null. Amount and IsChildModifier are value types and must be present
        /// with the exact types written.
        /// </summary>
        private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
            Amount = (int)info.GetValue("Amount", typeof(int));
            IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
        }

        /// <summary>
        /// Requires the SerializationFormatter permission of direct callers, rejects a null
        /// container, and writes the three keys the constructor reads.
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
            info.AddValue("IsChildModifier", IsChildModifier);
        }
        #endregion
    }
}
