/*
 * Represents a modifier or dish line of an order as an entity identified by a Guid from
 * IxteMex.Api.Data.Entity. It carries the product and group, amounts, price and cost, taxes,
 * deletion state, kitchen section, food value, a commodity mark and identifier codes. It satisfies
 * the V10 IOrderModifierItem and IEntity contracts and the editor stub IOrderModifierItemStub; the
 * Modifiers list of OrderCompoundItemComponent uses the same IOrderModifierItem interface.
 * GetObjectData writes the Id plus twenty properties under their own names. The private
 * constructor reads Id inside the base constructor call and then reads each property back under
 * the same name.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Модификатор/Блюдо заказа
    /// </summary>
    [Serializable]
    internal sealed class OrderModifierItem : IxteMex.Api.Data.Entity, IOrderModifierItem, ISerializable, IEntity, IOrderModifierItemStub
    {
        /// <summary>
        /// Only the identity is set here; every other property keeps its default until it is
        /// assigned.
        /// </summary>
        public OrderModifierItem(Guid id) : base(id)
        {
        }

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Amount and PayableAmount are stored exactly as given; this class derives neither of them
        /// from the other or from Price, Cost or ResultSum.
        /// </summary>
        public decimal Amount { get; set; }

        public decimal PayableAmount { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        /// <summary>
        /// Deleted and DeletionMethod are independent properties; nothing here ties DeletionMethod
        /// to the value of Deleted, and both are serialized as they stand.
        /// </summary>
        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public bool IsSeparate { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public FoodValue FoodValue { get; set; }

        public string CommodityMark { get; set; }

        /// <summary>
        /// Codes is a list of lists of OrderItemIdentifierCode. The outer list and its inner lists
        /// are written as one serialized value and cast back to the same nested interface type when
        /// read.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }


        #region Serialization & Deserialization
        
        /// <summary>
        /// Reading "Id" inside the base constructor call sets the identity before any property; a
        /// missing name among the twenty-one makes GetValue throw SerializationException.
        /// </summary>
        private OrderModifierItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            PayableAmount = (decimal)info.GetValue("PayableAmount", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
        }

        /// <summary>
        /// The link demand asks direct callers for serialization-formatter permission; a null info
        /// throws ArgumentNullException before anything is written.
        /// </summary>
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
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Amount", Amount);
            info.AddValue("PayableAmount", PayableAmount);
            info.AddValue("Price", Price);
            info.AddValue("IsPricePredefined", IsPricePredefined);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("IsSeparate", IsSeparate);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("FoodValue", FoodValue);
            info.AddValue("CommodityMark", CommodityMark);
            info.AddValue("Codes", Codes);
        }
        #endregion
        #region IEntity impementation
        /// <summary>
        /// The explicit IEntity.Id returns base.Id, the same value that GetObjectData writes under
        /// "Id".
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
