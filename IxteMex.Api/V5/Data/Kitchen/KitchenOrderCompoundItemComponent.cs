/*
 * Represents one component of a kitchen compound item: a Guid-identified entity with a product, a
 * decimal amount and a list of modifiers. It serializes through .NET runtime serialization under
 * the keys Id, Product, Amount and Modifiers, and the private constructor reads the same keys
 * back.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderCompoundItemComponent : IxteMex.Api.Data.Entity, IKitchenOrderCompoundItemComponent, ISerializable
    {
        #region construction

        public KitchenOrderCompoundItemComponent(Guid id)
            : base(id)
        {
        }

        #endregion

        #region implementation of IKitchenOrderCompoundItemComponent

        public IProduct Product { get; set; }

        /// <summary>
        /// A Decimal, so a fractional amount such as 0.5 is kept exactly through serialization.
        /// </summary>
        public Decimal Amount { get; set; }

        /// <summary>
        /// The internal setter limits replacing the list to this assembly. The list is stored by
        /// reference, and on read its runtime type must implement IReadOnlyList of modifiers or the
        /// cast fails.
        /// </summary>
        public IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; internal set; }

        #endregion

        #region implementation of ISerializable

        private KitchenOrderCompoundItemComponent(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
            Modifiers = (IReadOnlyList<IKitchenOrderItemModifier>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderItemModifier>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("Amount", Amount);
            info.AddValue("Modifiers", Modifiers);
        }
        #endregion
    }
}
