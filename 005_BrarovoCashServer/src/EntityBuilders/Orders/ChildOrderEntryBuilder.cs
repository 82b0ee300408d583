/*
 * Abstract base for builders of a child order entry, holding the fields that every such entry
 * shares: a fixed Id and dish, the amount, a custom name, price and VAT overrides, event ids,
 * category, price list, released product and commodity mark. Each setter compares the new value
 * with the stored one, returns early when it is unchanged and otherwise calls the abstract
 * Invalidate, so derived builders decide how a change is handled. Derived classes also supply the
 * amount range rule through CheckAmountInternal and produce the finished entry through
 * ToChildOrderEntry. A builder starts from an id and dish, from a full copy of an existing entry,
 * or from a copy of its fields with a new id and dish substituted.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    internal abstract class ChildOrderEntryBuilder : IChildOrderEntryBuilder
    {
        /// <summary>
        /// Id and dish are readonly and set only in constructors, so a builder keeps the same
        /// identity for its whole life; Equals and GetHashCode depend on this.
        /// </summary>
        private readonly Guid id;

        public Guid Id { get { return id; } }

        private readonly IProduct dish;

        public IProduct Dish { get { return dish; } }

        private decimal amount;

        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Validation runs before the early return and before the field is written, so a
                // rejected value leaves amount unchanged and Parent un-notified.
                CheckAmount(value);
                if (amount == value)
                {
                    return;
                }
                amount = value;

                Invalidate();
            }
        }

        /// <summary>
        /// Passes validation to the derived class; the base class defines no range of its own.
        /// </summary>
        private void CheckAmount(decimal value)
        {
            CheckAmountInternal(value);
        }

        protected abstract void CheckAmountInternal(decimal value);

        private string dishCustomName;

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

        private decimal? fixedPrice;

        public decimal? FixedPrice
        {
            get { return fixedPrice; }
            set
            {
                // Lifted comparison: two nulls count as equal, so clearing an override that is
                // already empty does not invalidate.
                if (fixedPrice == value)
                {
                    return;
                }
                fixedPrice = value;

                Invalidate();
            }
        }

        private decimal? confirmedResultSum;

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

        private decimal? predefinedPrice;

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

        private VatData fixedVat;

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

        private bool? fixedIncludeNdsInDishPrice;

        public bool? FixedIncludeNdsInDishPrice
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

        private decimal? fixedVatSum;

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

        private Guid itemSaleEventId;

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

        private IProductCategory category;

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

        private Guid? priceListDocumentId;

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

        private Guid releasedProductId;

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

        private ICommodityMarkInfo commodityMark;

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

        /// <summary>
        /// All other fields keep their defaults: amount 0, null for the optional overrides and
        /// Guid.Empty for the event and product ids. The id itself is not checked, so Guid.Empty is
        /// accepted.
        /// </summary>
        public ChildOrderEntryBuilder(Guid id, IProduct dish)
        {
            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }
            this.id = id;
            this.dish = dish;
        }

        /// <summary>
        /// Copies every field from the entry, including its Id and dish, without going through the
        /// setters, so neither CheckAmountInternal nor Invalidate runs and the amount is taken as
        /// it is.
        /// </summary>
        public ChildOrderEntryBuilder(IChildOrderEntry childOrderEntry)
        {
            if (childOrderEntry == null)
            {
                throw new ArgumentNullException("childOrderEntry");
            }

            id = childOrderEntry.Id;
            amount = childOrderEntry.Amount;
            dish = childOrderEntry.Dish;
            dishCustomName = childOrderEntry.DishCustomName;
            fixedPrice = childOrderEntry.FixedPrice;
            confirmedResultSum = childOrderEntry.ConfirmedResultSum;
            predefinedPrice = childOrderEntry.PredefinedPrice;
            fixedVat = childOrderEntry.FixedVat;
            fixedIncludeNdsInDishPrice = childOrderEntry.FixedIncludeNdsInDishPrice;
            fixedVatSum = childOrderEntry.FixedVatSum;
            itemSaleEventId = childOrderEntry.ItemSaleEventId;
            category = childOrderEntry.Category;
            priceListDocumentId = childOrderEntry.PriceListDocumentId;
            releasedProductId = childOrderEntry.ReleasedProductId;
            commodityMark = childOrderEntry.CommodityMark;
        }

        /// <summary>
        /// Performs the same field copy as the single-argument constructor but uses the given id
        /// and dish instead of the entry's, so an existing entry's settings end up under a new
        /// identity; Parent stays unset.
        /// </summary>
        public ChildOrderEntryBuilder(Guid id, IProduct dish, IChildOrderEntry childOrderEntry)
        {
            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }
            if (childOrderEntry == null)
            {
                throw new ArgumentNullException("childOrderEntry");
            }

            this.id = id;
            this.dish = dish;
            amount = childOrderEntry.Amount;
            dishCustomName = childOrderEntry.DishCustomName;
            fixedPrice = childOrderEntry.FixedPrice;
            confirmedResultSum = childOrderEntry.ConfirmedResultSum;
            predefinedPrice = childOrderEntry.PredefinedPrice;
            fixedVat = childOrderEntry.FixedVat;
            fixedIncludeNdsInDishPrice = childOrderEntry.FixedIncludeNdsInDishPrice;
            fixedVatSum = childOrderEntry.FixedVatSum;
            itemSaleEventId = childOrderEntry.ItemSaleEventId;
            category = childOrderEntry.Category;
            priceListDocumentId = childOrderEntry.PriceListDocumentId;
            releasedProductId = childOrderEntry.ReleasedProductId;
            commodityMark = childOrderEntry.CommodityMark;
        }

        #region Implementation of IDescendantEntityBuilder

        /// <summary>
        /// No constructor sets this, so a new builder has no parent until the owning builder
        /// assigns one.
        /// </summary>
        public IEntityBuilder Parent { set; get; }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// The hash uses only Id, which matches Equals, so changing any other field keeps the
        /// builder in the same hash bucket of a set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Any IEntity with the same Id counts as equal, whatever its concrete type; null and
        /// objects that are not entities give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            IEntity entity = obj as IEntity;
            if (entity != null)
            {
                return Id.Equals(entity.Id);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Every setter in this class calls this after a value changes; implementations decide
        /// which cached state to drop and whether to notify Parent.
        /// </summary>
        public abstract void Invalidate();

        /// <summary>
        /// Produces the finished child entry from the builder's current field values.
        /// </summary>
        public abstract IChildOrderEntry ToChildOrderEntry();
    }
}
