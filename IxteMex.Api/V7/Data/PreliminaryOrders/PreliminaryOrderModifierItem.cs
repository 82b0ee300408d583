/*
 * One modifier line of a preliminary order, carried through .NET custom serialization: the product
 * used, its amount, and whether it is a child modifier. GetObjectData writes Dish, Amount and
 * IsChildModifier, and the private constructor reads the same keys. Dish is interface-typed, so
 * the formatter stores the concrete product object that was assigned.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V7.Data.PreliminaryOrders
{
    [Serializable]
    internal sealed class PreliminaryOrderModifierItem: IPreliminaryOrderModifierItem, ISerializable
    {
        public PreliminaryOrderModifierItem()
        {
        }

        public IProduct Dish { get; set; }

        /// <summary>
        /// Amount is a plain int with no range check in this class, so zero or negative values are
        /// stored and restored as given.
        /// </summary>
        public int Amount { get; set; }

        public bool IsChildModifier { get; set; }

        private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct) info.GetValue("Dish", typeof(IProduct));
            Amount = (int) info.GetValue("Amount", typeof(int));
            IsChildModifier = (bool) info.GetValue("IsChildModifier", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Dish", Dish);
            info.AddValue("Amount", Amount);
            info.AddValue("IsChildModifier", IsChildModifier);
        }
    }
}
