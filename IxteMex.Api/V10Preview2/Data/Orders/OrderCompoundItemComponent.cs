/*
 * Represents one component of a compound order item. It is an entity whose Guid identity comes
 * from the base class IxteMex.Api.Data.Entity, and it carries product, price, tax, nested modifier
 * and food value data. It implements the V10 IOrderCompoundItemComponent and IEntity contracts and
 * the editor stub interface IOrderCompoundItemComponentStub. Serialization stores the identity
 * under "Id" together with eleven property values. The private constructor reads "Id" first,
 * inside the base constructor call, and then the rest. LocalTaxes and Modifiers are serialized as
 * nested lists of ILocalTaxInfo and IOrderModifierItem objects.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Элемент составной позиции заказа
    /// </summary>
    [Serializable]
    internal sealed class OrderCompoundItemComponent : IxteMex.Api.Data.Entity, IOrderCompoundItemComponent, ISerializable, IEntity, IOrderCompoundItemComponentStub
    {
        /// <summary>
        /// The id goes to the base class; every other property keeps its default value until it is
        /// set.
        /// </summary>
        public OrderCompoundItemComponent(Guid id) : base(id)
        {
        }

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// TaxPercent and VatSum are nullable, so a missing value stays null through serialization
        /// rather than turning into zero.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        /// <summary>
        /// LocalTaxes and Modifiers have internal setters, so only this assembly, including the
        /// serialization constructor, can assign them.
        /// </summary>
        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }

        public FoodValue FoodValue { get; set; }


        #region Serialization & Deserialization
        
        /// <summary>
        /// The Id has to be read inside the base constructor call because the base class receives
        /// it through its constructor; data without "Id" fails before any property is set.
        /// </summary>
        private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
        }
        
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("Price", Price);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
            info.AddValue("Modifiers", Modifiers);
            info.AddValue("FoodValue", FoodValue);
        }
        #endregion
        #region IEntity impementation
        /// <summary>
        /// Implemented explicitly to return the base class Id, so callers holding the V10 IEntity
        /// see the same identity that GetObjectData writes.
        /// </summary>
        Guid IEntity.Id
        {
            get
            {
                return base.Id;
            }
        }
        #endregion
    }
}
