/*
 * Serializable kitchen-side entity for one component of a compound item: its product, its decimal
 * amount and a read-only list of modifier items. GetObjectData writes Id, Product, Amount and
 * Modifiers. The private constructor restores Id through the base call and the rest by key.
 * Serializing a component therefore also serializes its product and every modifier object in the
 * list.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V7.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderCompoundItemComponent : Entity, IKitchenOrderCompoundItemComponent, ISerializable, IEntity
    {
        public KitchenOrderCompoundItemComponent(Guid id)
            : base(id)
        {
        }

        public IProduct Product { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Modifiers can be set only inside the assembly. The assigned list is serialized as one
        /// object, so its concrete type must be serializable.
        /// </summary>
        public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }

        private KitchenOrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("Amount", Amount);
            info.AddValue("Modifiers", Modifiers);
        }

        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
