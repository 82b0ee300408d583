/*
 * Holds one modifier of a preliminary-order product (the modifier dish, a whole-number amount and
 * a child-modifier flag) and serializes it by hand. It has no entity base and no Id, so
 * GetObjectData writes only these three keys and the private constructor reads exactly them back.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10Preview1.Data.PreliminaryOrders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class PreliminaryOrderModifierItem : IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem, ISerializable
    {
        /// <summary>
        /// Leaves Dish null, Amount zero and IsChildModifier false until they are set.
        /// </summary>
        public PreliminaryOrderModifierItem()
        {
        }

        public IProduct Dish { get; set; }

        public int Amount { get; set; }

        public bool IsChildModifier { get; set; }

        private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
            // Amount is an int here, unlike the decimal amount on product items, so it is read
            // with typeof(int).
            Amount = (int)info.GetValue("Amount", typeof(int));
            IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Dish", Dish);
            info.AddValue("Amount", Amount);
            info.AddValue("IsChildModifier", IsChildModifier);
        }
    }
}
