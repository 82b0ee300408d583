/*
 * Serves as the abstract base for builders of child order entries. It holds a fixed Id and Dish
 * plus quantity, price, tax, category, price-list, commodity-mark and identifier-code values that
 * can be changed. Every setter ignores writes that change nothing and otherwise calls Invalidate.
 * Subclasses define Invalidate, the amount check and the conversion to an IChildOrderEntry. Three
 * constructors create an entry from an Id and dish, copy an existing entry, or combine a new Id
 * and dish with an existing entry's other values. Equality and hashing depend on Id alone.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// Id and Dish are readonly. Changing either one means building a new instance, for example
    /// with the (id, dish, childOrderEntry) constructor.
    /// </summary>
    public abstract class ChildOrderEntryBuilder : IChildOrderEntryBuilder
    {
        readonly Guid id;
        readonly IProduct dish;
        decimal amount;
        string dishCustomName;
        decimal? fixedPrice;
        decimal? confirmedResultSum;
        decimal? predefinedPrice;
        VatData fixedVat;
        Boolean? fixedIncludeNdsInDishPrice;
        decimal? fixedVatSum;
        decimal? fixedAllTaxesSum;
        IOrderEntryLocalTax fixedLocalTaxes;
        Guid itemSaleEventId;
        IProductCategory category;
        Guid? priceListDocumentId;
        Guid releasedProductId;
        ICommodityMarkInfo commodityMark;
        /// <summary>
        /// Holds identifier codes as a list of lists. The value is stored and compared by
        /// reference, never copied.
        /// </summary>
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;

        #region Conversion

        public override int GetHashCode()
        {
            // The hash comes only from Id. This matches Equals, so builders can be used as keys in
            // hashed collections even while their other values change.
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any object that implements IEntity with the same Id counts as equal, even if it is
            // not a builder. Null and other objects are unequal.
            var entity = obj as IEntity;
            if (entity != null)
            {
                return Id.Equals(entity.Id);
            }
            return false;
        }

        #endregion

        #region IDishOrderEntryBuilder interface implementation

        public Guid Id
        {
            get { return id; }
        }

        public IProduct Dish
        {
            get { return dish; }
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                // The check runs before the equality guard, so even re-assigning the current
                // amount is validated. If CheckAmountInternal throws, the field stays as it was
                // and Invalidate is not called.
                CheckAmount(value);
                if (amount == value)
                {
                    return;
                }
                amount = value;
                Invalidate();
            }
        }

        private void CheckAmount(decimal value)
        {
            // Delegates to the subclass, which decides which amounts are allowed. This base class
            // sets no range of its own.
            CheckAmountInternal(value);
        }

        public string DishCustomName
        {
            get { return dishCustomName; }
            set
            {
                if (dishCustomName == value)
                {
                    return;
                }
                dishCustomName = value;
                Invalidate();
            }
        }

        public decimal? FixedPrice
        {
            get { return fixedPrice; }
            set
            {
                // Lifted nullable comparison: null equals null, and null never equals a value.
                // Setting null to null does nothing, but changing a value to null invalidates.
                if (fixedPrice == value)
                {
                    return;
                }
                fixedPrice = value;
                Invalidate();
            }
        }

        public decimal? ConfirmedResultSum
        {
            get { return confirmedResultSum; }
            set
            {
                if (confirmedResultSum == value)
                {
                    return;
                }
                confirmedResultSum = value;
                Invalidate();
            }
        }

        public decimal? PredefinedPrice
        {
            get { return predefinedPrice; }
            set
            {
                if (predefinedPrice == value)
                {
                    return;
                }
                predefinedPrice = value;
                Invalidate();
            }
        }

        public VatData FixedVat
        {
            get { return fixedVat; }
            set
            {
                if (fixedVat == value)
                {
                    return;
                }
                fixedVat = value;
                Invalidate();
            }
        }

        public Boolean? FixedIncludeNdsInDishPrice
        {
            get { return fixedIncludeNdsInDishPrice; }
            set
            {
                if (fixedIncludeNdsInDishPrice == value)
                {
                    return;
                }
                fixedIncludeNdsInDishPrice = value;
                Invalidate();
            }
        }

        public decimal? FixedVatSum
        {
            get { return fixedVatSum; }
            set
            {
                if (fixedVatSum == value)
                {
                    return;
                }
                fixedVatSum = value;
                Invalidate();
            }
        }

        public decimal? FixedAllTaxesSum
        {
            get { return fixedAllTaxesSum; }
            set
            {
                if (fixedAllTaxesSum == value)
                {
                    return;
                }
                fixedAllTaxesSum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This is an interface type, so == compares references. Replacing it with an equal but
        /// distinct object still calls Invalidate.
        /// </summary>
        public IOrderEntryLocalTax FixedLocalTaxes
        {
            get { return fixedLocalTaxes; }
            set
            {
                if (fixedLocalTaxes == value)
                {
                    return;
                }
                fixedLocalTaxes = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Guid.Empty is the value left by the (id, dish) constructor. Setting Guid.Empty again
        /// does nothing.
        /// </summary>
        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
            set
            {
                if (itemSaleEventId == value)
                {
                    return;
                }
                itemSaleEventId = value;
                Invalidate();
            }
        }

        public IProductCategory Category
        {
            get { return category; }
            set
            {
                if (category == value)
                {
                    return;
                }
                category = value;
                Invalidate();
            }
        }

        public Guid? PriceListDocumentId
        {
            get { return priceListDocumentId; }
            set
            {
                if (priceListDocumentId == value)
                {
                    return;
                }
                priceListDocumentId = value;
                Invalidate();
            }
        }

        public Guid ReleasedProductId
        {
            get { return releasedProductId; }
            set
            {
                if (releasedProductId == value)
                {
                    return;
                }
                releasedProductId = value;
                Invalidate();
            }
        }

        public ICommodityMarkInfo CommodityMark
        {
            get { return commodityMark; }
            set
            {
                if (commodityMark == value)
                {
                    return;
                }
                commodityMark = value;
                Invalidate();
            }
        }

        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes
        {
            get { return codes; }
            set
            {
                // Only the list reference is compared. Changing the contents of the current list
                // does not call Invalidate. A new list must be assigned for the change to be
                // noticed.
                if (codes == value)
                {
                    return;
                }
                codes = value;
                Invalidate();
            }
        }

        #endregion

        #region IChildOrderEntryBuilder

        public ChildOrderEntryBuilder(Guid id, IProduct dish)
        {
            // Dish is the only value checked here. The id is accepted as given, including
            // Guid.Empty.
            if (dish == null)
            {
                throw new ArgumentNullException(nameof(dish));
            }

            // Everything else keeps its default: amount 0, null for nullable and reference values,
            // and Guid.Empty for ItemSaleEventId and ReleasedProductId. The amount is not passed
            // through CheckAmountInternal.
            this.id = id;
            this.dish = dish;
        }

        public ChildOrderEntryBuilder(IChildOrderEntry childOrderEntry)
        {
            if (childOrderEntry == null)
            {
                throw new ArgumentNullException(nameof(childOrderEntry));
            }

            // Copies every value, including Id and Dish, by direct field assignment. Construction
            // never calls CheckAmountInternal or Invalidate. Reference values such as Codes and
            // CommodityMark are shared with the source entry.
            this.id = childOrderEntry.Id;
            this.amount = childOrderEntry.Amount;
            this.dish = childOrderEntry.Dish;
            this.dishCustomName = childOrderEntry.DishCustomName;
            this.fixedPrice = childOrderEntry.FixedPrice;
            this.confirmedResultSum = childOrderEntry.ConfirmedResultSum;
            this.predefinedPrice = childOrderEntry.PredefinedPrice;
            this.fixedVat = childOrderEntry.FixedVat;
            this.fixedIncludeNdsInDishPrice = childOrderEntry.FixedIncludeNdsInDishPrice;
            this.fixedVatSum = childOrderEntry.FixedVatSum;
            this.fixedAllTaxesSum = childOrderEntry.FixedAllTaxesSum;
            this.fixedLocalTaxes = childOrderEntry.FixedLocalTaxes;
            this.itemSaleEventId = childOrderEntry.ItemSaleEventId;
            this.category = childOrderEntry.Category;
            this.priceListDocumentId = childOrderEntry.PriceListDocumentId;
            this.releasedProductId = childOrderEntry.ReleasedProductId;
            this.commodityMark = childOrderEntry.CommodityMark;
            this.codes = childOrderEntry.Codes;
        }

        public ChildOrderEntryBuilder(Guid id, IProduct dish, IChildOrderEntry childOrderEntry)
        {
            if (dish == null)
            {
                throw new ArgumentNullException(nameof(dish));
            }
            if (childOrderEntry == null)
            {
                throw new ArgumentNullException(nameof(childOrderEntry));
            }

            // The caller's Id and Dish replace the source entry's. All other values are copied as
            // in the previous constructor, again without the amount check or Invalidate.
            this.id = id;
            this.dish = dish;
            this.amount = childOrderEntry.Amount;
            this.dishCustomName = childOrderEntry.DishCustomName;
            this.fixedPrice = childOrderEntry.FixedPrice;
            this.confirmedResultSum = childOrderEntry.ConfirmedResultSum;
            this.predefinedPrice = childOrderEntry.PredefinedPrice;
            this.fixedVat = childOrderEntry.FixedVat;
            this.fixedIncludeNdsInDishPrice = childOrderEntry.FixedIncludeNdsInDishPrice;
            this.fixedVatSum = childOrderEntry.FixedVatSum;
            this.fixedAllTaxesSum = childOrderEntry.FixedAllTaxesSum;
            this.fixedLocalTaxes = childOrderEntry.FixedLocalTaxes;
            this.itemSaleEventId = childOrderEntry.ItemSaleEventId;
            this.category = childOrderEntry.Category;
            this.priceListDocumentId = childOrderEntry.PriceListDocumentId;
            this.releasedProductId = childOrderEntry.ReleasedProductId;
            this.commodityMark = childOrderEntry.CommodityMark;
            this.codes = childOrderEntry.Codes;
        }

        /// <summary>
        /// Set by the owning builder after construction. This base class never reads it, so any use
        /// is left to subclasses.
        /// </summary>
        public IEntityBuilder Parent { get; set; }

        #endregion

        protected abstract void CheckAmountInternal(decimal value);
        /// <summary>
        /// Called by every setter after a real change. Subclasses decide how to react, for example
        /// by passing the call on to Parent.
        /// </summary>
        public abstract void Invalidate();

        /// <summary>
        /// Subclasses build the IChildOrderEntry from the values collected here.
        /// </summary>
        public abstract IChildOrderEntry ToChildOrderEntry();
    }
}
