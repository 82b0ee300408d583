/*
 * Serves as the abstract base for order entries stored under another item, keeping the dish,
 * quantity, optional price and VAT overrides, sale event id, category, price list document,
 * released product id and commodity mark in read-only fields. Derived types pass all of these
 * through the protected constructor, which only insists that the dish is present. Identity rests
 * solely on the Id inherited from Entity: hashing and equality ignore every other field.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal abstract class ChildOrderEntry : Entity, IChildOrderEntry
    {
        public decimal Amount
        {
            get { return amount; }
        }

        public Brarovo.CashServer.Services.Data.IProduct Dish
        {
            get { return dish; }
        }

        public string DishCustomName
        {
            get { return dishCustomName; }
        }

        /// <summary>
        /// Nullable price fields let null mean "not set", which stays distinct from an explicit
        /// zero price.
        /// </summary>
        public decimal? FixedPrice
        {
            get { return fixedPrice; }
        }

        public decimal? ConfirmedResultSum
        {
            get { return confirmedResultSum; }
        }

        public decimal? PredefinedPrice
        {
            get { return predefinedPrice; }
        }

        public VatData FixedVat
        {
            get { return fixedVat; }
        }

        public bool? FixedIncludeNdsInDishPrice
        {
            get { return fixedIncludeNdsInDishPrice; }
        }

        public decimal? FixedVatSum
        {
            get { return fixedVatSum; }
        }

        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
        }

        public Brarovo.CashServer.Services.Data.IProductCategory Category
        {
            get { return category; }
        }

        public Guid? PriceListDocumentId
        {
            get { return priceListDocumentId; }
        }

        [DontSerializeIfDefaultValue]
        // ReSharper disable once InconsistentNaming
        private readonly Guid releasedProductId;

        public Guid ReleasedProductId
        {
            get { return releasedProductId; }
        }

        public ICommodityMarkInfo CommodityMark
        {
            get
            {
                return commodityMark;
            }
        }

        private readonly decimal amount;

        [DefaultType(typeof (Product))]
        private readonly Brarovo.CashServer.Services.Data.IProduct dish;

        private readonly string dishCustomName;

        private readonly decimal? fixedPrice;

        private readonly decimal? confirmedResultSum;

        private readonly decimal? predefinedPrice;

        private readonly VatData fixedVat;

        private readonly bool? fixedIncludeNdsInDishPrice;

        private readonly decimal? fixedVatSum;

        private readonly Guid itemSaleEventId;

        [DefaultType(typeof (ProductCategory))]
        private readonly Brarovo.CashServer.Services.Data.IProductCategory category;

        private readonly Guid? priceListDocumentId;

        private readonly ICommodityMarkInfo commodityMark;

        /// <summary>
        /// Leaves every field at its default, so dish is null on this path; the null check below
        /// runs only through the other constructor.
        /// </summary>
        protected ChildOrderEntry()
        {
        }

        /// <summary>
        /// Derived constructors forward these values positionally, so adjacent parameters of the
        /// same type (fixedPrice, confirmedResultSum, predefinedPrice) can be swapped without any
        /// compile error.
        /// </summary>
        protected ChildOrderEntry(Guid id,
                                  decimal amount,
                                  Brarovo.CashServer.Services.Data.IProduct dish,
                                  string dishCustomName,
                                  decimal? fixedPrice,
                                  decimal? confirmedResultSum,
                                  decimal? predefinedPrice,
                                  VatData fixedVat,
                                  bool? fixedIncludeNdsInDishPrice,
                                  decimal? fixedVatSum,
                                  Guid itemSaleEventId,
                                  Brarovo.CashServer.Services.Data.IProductCategory category,
                                  Guid? priceListDocumentId,
                                  Guid releasedProductId,
                                  ICommodityMarkInfo commodityMark)
            : base(id)
        {
            // Dish is the only reference argument that must be non-null; category, VAT data,
            // custom name and commodity mark may all be null.
            if (dish == null) throw new ArgumentNullException("dish");

            this.amount = amount;
            this.dish = dish;
            this.dishCustomName = dishCustomName;
            this.fixedPrice = fixedPrice;
            this.confirmedResultSum = confirmedResultSum;
            this.predefinedPrice = predefinedPrice;
            this.fixedVat = fixedVat;
            this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
            this.fixedVatSum = fixedVatSum;
            this.itemSaleEventId = itemSaleEventId;
            this.category = category;
            this.priceListDocumentId = priceListDocumentId;
            this.releasedProductId = releasedProductId;
            this.commodityMark = commodityMark;
        }

        /// <summary>
        /// Hashes the Id alone, so two entries that Equals treats as equal always produce the same
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Any object implementing IEntity with the same Id counts as equal, whatever its concrete
        /// type or other values; for example, two entries with equal Id but different Amount are
        /// equal. Null and non-entity objects compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            IEntity other = obj as IEntity;
            return other != null && Id.Equals(other.Id);
        }
    }
}
