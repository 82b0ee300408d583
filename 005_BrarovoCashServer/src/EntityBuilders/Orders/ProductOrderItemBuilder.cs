/*
 * Keeps an editable, change-tracked copy of a product order line and turns it into an immutable
 * ProductOrderItem on demand. Every property setter ignores a value equal to the current one.
 * Otherwise the setter stores the value and calls Invalidate, which drops the cached snapshot and
 * passes the change up to Parent. ToProductOrderItem builds the snapshot lazily from the inherited
 * cooking fields plus this class's fields, and caches it until the next change. The three
 * constructors cover a fresh line, a full copy of an existing item, and a copy of an existing
 * item's editable state under a new id, dish and container set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// The class implements IProductOrderItem itself, so a builder can be passed wherever an item
    /// is expected; the copy constructor checks for exactly that case before caching its source.
    /// </summary>
    public class ProductOrderItemBuilder : CookingOrderItemBuilder, IProductOrderItemBuilder
    {
        /// <summary>
        /// Upper limit that CheckAmount applies on every Amount assignment: 999.999 is accepted and
        /// 1000 throws. The constructors assign the field directly and do not apply this check.
        /// </summary>
        private const decimal MaximumProductItemAmount = 999.999m;

        /// <summary>
        /// Cached snapshot returned by ToProductOrderItem; null means it must be rebuilt.
        /// Invalidate resets it to null, and the copy constructor may seed it with the source item.
        /// </summary>
        private IProductOrderItem productOrderItem;

        private readonly IProduct dish;

        public IProduct Dish { get { return dish; } }

        private readonly bool canSetOpenPrice;

        public bool CanSetOpenPrice
        {
            get { return canSetOpenPrice; }
        }

        private readonly bool canChangeCookedDishAmount;
        public bool CanChangeCookedDishAmount { get { return canChangeCookedDishAmount; } }

        private readonly ReadOnlyCollection<IContainer> fixedContainers;

        public ReadOnlyCollection<IContainer> FixedContainers { get { return fixedContainers; } }

        private readonly string barcode;

        public string Barcode { get { return barcode; } }

        private decimal amount;
        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Validation runs before the equality test, so an over-limit value throws even
                // when it equals the stored amount, which can happen if a constructor copied such
                // an amount.
                this.CheckAmount(value);

                // An unchanged value returns early, so the cached snapshot stays in use and Parent
                // is not invalidated; every other setter follows the same pattern.
                if (this.amount == value)
                {
                    return;
                }

                this.amount = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Only the upper bound is checked here.
        /// </summary>
        private void CheckAmount(decimal value)
        {
            if (value > MaximumProductItemAmount)
            {
                throw new ArgumentOutOfRangeException("value", value,
                    string.Format("Item amount cannot be greater than {0}", MaximumProductItemAmount));
            }
        }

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

        private VatData fixedVat;
        public VatData FixedVat
        {
            get { return fixedVat; }
            set
            {
                if (this.fixedVat == value)
                {
                    return;
                }

                this.fixedVat = value;
                this.Invalidate();
            }
        }

        private bool? fixedIncludeNdsInDishPrice;
        public bool? FixedIncludeNdsInDishPrice
        {
            get { return this.fixedIncludeNdsInDishPrice; }
            set
            {
                if (this.fixedIncludeNdsInDishPrice == value)
                {
                    return;
                }

                this.fixedIncludeNdsInDishPrice = value;
                this.Invalidate();
            }
        }

        private decimal? fixedVatSum;
        public decimal? FixedVatSum
        {
            get { return this.fixedVatSum; }
            set
            {
                if (this.fixedVatSum == value)
                {
                    return;
                }

                this.fixedVatSum = value;
                this.Invalidate();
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

        private Guid itemCookingEventId;

        public Guid ItemCookingEventId
        {
            get { return itemCookingEventId; }
            set
            {
                if (itemCookingEventId == value)
                {
                    return;
                }

                itemCookingEventId = value;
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

        private decimal? openPrice;

        public decimal? OpenPrice
        {
            get { return openPrice; }
            set
            {
                if (openPrice == value)
                {
                    return;
                }
                
                openPrice = value;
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

        /// <summary>
        /// Index kept as a plain int; the fresh-line constructor starts it at -1, and the copy
        /// constructors take the source item's value.
        /// </summary>
        private int selectedContainerIndex;

        public int SelectedContainerIndex
        {
            get { return selectedContainerIndex; }
            set
            {
                if (selectedContainerIndex == value)
                {
                    return;
                }

                selectedContainerIndex = value;
                Invalidate();
            }
        }

        private IFlyerDiscountItem flyerDiscount;

        public IFlyerDiscountItem FlyerDiscount
        {
            get { return flyerDiscount; }
            set
            {
                if (flyerDiscount == value)
                    return;

                flyerDiscount = value;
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

        private bool isCommodityMarkScanningSkipped;

        public bool IsCommodityMarkScanningSkipped
        {
            get { return isCommodityMarkScanningSkipped; }
            set
            {
                if (isCommodityMarkScanningSkipped == value)
                {
                    return;
                }

                isCommodityMarkScanningSkipped = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Held as builders so the entries can be edited in place; ToProductOrderItem converts each
        /// one with ToChoiceBindingEntry when it builds the snapshot.
        /// </summary>
        private readonly NotifyChangesList<IChoiceBindingEntryBuilder> choiceBindingEntries;

        public IList<IChoiceBindingEntryBuilder> ChoiceBindingEntries { get { return choiceBindingEntries; } }

        /// <summary>
        /// Fixed modifiers are stored as given, with no builder conversion, and are passed into the
        /// snapshot unchanged.
        /// </summary>
        private readonly NotifyChangesList<IFixedSimpleChoiceBinding> fixedSimpleModifiers;

        public IList<IFixedSimpleChoiceBinding> FixedSimpleModifiers { get { return fixedSimpleModifiers; } }

        private readonly NotifyChangesList<IFixedGroupChoiceBinding> fixedGroupModifiers;

        public IList<IFixedGroupChoiceBinding> FixedGroupModifiers { get { return fixedGroupModifiers; } }

        /// <summary>
        /// Starts a new line with no source item. Scalar state keeps its defaults (amount 0, null
        /// prices, empty Guids) and all three lists start empty. dish and fixedContainers are
        /// required; barcode is not checked.
        /// </summary>
        public ProductOrderItemBuilder(Guid id, IProduct dish, bool canSetOpenPrice, bool canChangeCookedDishAmount, ReadOnlyCollection<IContainer> fixedContainers, string barcode)
            : base(id)
        {
            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }

            if (fixedContainers == null)
            {
                throw new ArgumentNullException("fixedContainers");
            }

            this.dish = dish;
            this.canSetOpenPrice = canSetOpenPrice;
            this.canChangeCookedDishAmount = canChangeCookedDishAmount;
            this.fixedContainers = fixedContainers;
            this.barcode = barcode;

            // Set to -1 explicitly rather than left at the int default of 0.
            selectedContainerIndex = -1;

            // Each list is created with this builder as its owner.
            choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);
            fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, false);
            fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, false);
        }

        /// <summary>
        /// Copies every field of an existing item, including dish, permissions, containers and
        /// barcode, so the builder starts out equal to its source.
        /// </summary>
        public ProductOrderItemBuilder(IProductOrderItem productOrderItem)
            : base(productOrderItem)
        {
            if (productOrderItem == null)
            {
                throw new ArgumentNullException("productOrderItem");
            }

            // A source that is itself a builder can still change later, so it is not cached. A
            // plain item is cached, so ToProductOrderItem returns that same instance until the
            // first change.
            if (!(productOrderItem is IEntityBuilder))
            {
                this.productOrderItem = productOrderItem;
            }

            // Fields are assigned directly rather than through the setters. As a result no
            // Invalidate call clears the cache seeded above, and CheckAmount is not applied.
            amount = productOrderItem.Amount;
            dish = productOrderItem.Dish;
            dishCustomName = productOrderItem.DishCustomName;
            fixedPrice = productOrderItem.FixedPrice;
            confirmedResultSum = productOrderItem.ConfirmedResultSum;
            fixedVat = productOrderItem.FixedVat;
            fixedIncludeNdsInDishPrice = productOrderItem.FixedIncludeNdsInDishPrice;
            fixedVatSum = productOrderItem.FixedVatSum;
            itemSaleEventId = productOrderItem.ItemSaleEventId;
            itemCookingEventId = productOrderItem.ItemCookingEventId;
            category = productOrderItem.Category;
            priceListDocumentId = productOrderItem.PriceListDocumentId;
            canSetOpenPrice = productOrderItem.CanSetOpenPrice;
            canChangeCookedDishAmount = productOrderItem.CanChangeCookedDishAmount;
            openPrice = productOrderItem.OpenPrice;
            predefinedPrice = productOrderItem.PredefinedPrice;
            fixedContainers = productOrderItem.FixedContainers;
            selectedContainerIndex = productOrderItem.SelectedContainerIndex;
            flyerDiscount = productOrderItem.FlyerDiscount;
            releasedProductId = productOrderItem.ReleasedProductId;
            commodityMark = productOrderItem.CommodityMark;
            barcode = productOrderItem.Barcode;
            isCommodityMarkScanningSkipped = productOrderItem.IsCommodityMarkScanningSkipped;

            // The fixed modifier lists receive the source's entries as they are.
            fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, productOrderItem.FixedSimpleModifiers, false);
            fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, productOrderItem.FixedGroupModifiers, false);

            // Each choice binding entry is wrapped in a new builder created by the data factory,
            // with this builder passed in. The list therefore holds editable builders rather than
            // the source's entries.
            choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this,
                productOrderItem.ChoiceBindingEntries.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
        }

        /// <summary>
        /// Takes id, dish, permissions, containers and barcode from the arguments, and the
        /// remaining editable state from productOrderItem. Unlike the copy constructor, it never
        /// caches the source, so the first ToProductOrderItem call builds a new item carrying the
        /// new id.
        /// </summary>
        public ProductOrderItemBuilder(Guid id, IProduct dish, bool canSetOpenPrice, bool canChangeCookedDishAmount, ReadOnlyCollection<IContainer> fixedContainers, string barcode, IProductOrderItem productOrderItem)
            : base(id, productOrderItem)
        {
            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }

            if (fixedContainers == null)
            {
                throw new ArgumentNullException("fixedContainers");
            }

            if (productOrderItem == null)
            {
                throw new ArgumentNullException("productOrderItem");
            }
            
            this.dish = dish;
            this.canSetOpenPrice = canSetOpenPrice;
            this.canChangeCookedDishAmount = canChangeCookedDishAmount;
            this.fixedContainers = fixedContainers;
            this.barcode = barcode;

            // Choice binding entries start empty here and are not copied from productOrderItem,
            // unlike the fixed modifier lists below.
            choiceBindingEntries = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);

            amount = productOrderItem.Amount;
            dishCustomName = productOrderItem.DishCustomName;
            fixedPrice = productOrderItem.FixedPrice;
            confirmedResultSum = productOrderItem.ConfirmedResultSum;
            fixedVat = productOrderItem.FixedVat;
            fixedIncludeNdsInDishPrice = productOrderItem.FixedIncludeNdsInDishPrice;
            fixedVatSum = productOrderItem.FixedVatSum;
            itemSaleEventId = productOrderItem.ItemSaleEventId;
            itemCookingEventId = productOrderItem.ItemCookingEventId;
            category = productOrderItem.Category;
            priceListDocumentId = productOrderItem.PriceListDocumentId;
            openPrice = productOrderItem.OpenPrice;
            predefinedPrice = productOrderItem.PredefinedPrice;
            selectedContainerIndex = productOrderItem.SelectedContainerIndex;
            flyerDiscount = productOrderItem.FlyerDiscount;
            releasedProductId = productOrderItem.ReleasedProductId;
            commodityMark = productOrderItem.CommodityMark;
            isCommodityMarkScanningSkipped = productOrderItem.IsCommodityMarkScanningSkipped;

            fixedSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, productOrderItem.FixedSimpleModifiers, false);
            fixedGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, productOrderItem.FixedGroupModifiers, false);
        }

        /// <summary>
        /// Called by every setter after a real change. Clearing the cache forces ToProductOrderItem
        /// to rebuild, and forwarding to Parent, when there is one, passes the change upward.
        /// </summary>
        public override void Invalidate()
        {
            productOrderItem = null;
            
            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        /// <summary>
        /// The null-coalescing assignment builds the item once and caches it, so repeated calls
        /// with no change in between return the same instance. Choice entries are converted at
        /// build time, while fixed modifiers and containers are passed as held. The argument order
        /// must match the ProductOrderItem constructor's parameters.
        /// </summary>
        public virtual IProductOrderItem ToProductOrderItem()
        {
            return productOrderItem ?? (productOrderItem = new ProductOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces, CookingPlaceType, PrintTime, Waiter, OrderRank, DeletionMethod, ServeGroupNumber, HasMix, MixDeleted, CookingStartTime, CookingFinishTime, PackedTime, DeliverTime, AutoServicePrintDelayStart, CookingStartedByWaiter, DeliveredOrUndeliveredByUser, Course, Comment, CookingRequiredTime, ProductSize, CopiedFromItemId, ServiceCheques, Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, ItemSaleEventId, ItemCookingEventId, Category, PriceListDocumentId, CanSetOpenPrice, CanChangeCookedDishAmount, OpenPrice, PredefinedPrice, ChoiceBindingEntries.Select(i => i.ToChoiceBindingEntry()), FixedSimpleModifiers, FixedGroupModifiers, FixedContainers, SelectedContainerIndex, FlyerDiscount, ReleasedProductId, CommodityMark, Barcode, IsCommodityMarkScanningSkipped));
        }

        /// <summary>
        /// Sealed so that base-typed callers asking for a cooking item go through
        /// ToProductOrderItem and share its cache.
        /// </summary>
        public sealed override ICookingOrderItem ToCookingOrderItem()
        {
            return ToProductOrderItem();
        }

        /// <summary>
        /// This explicit interface member returns the builder list itself. Readers going through
        /// IProductOrderItem therefore see the builder entries, not ToChoiceBindingEntry results.
        /// </summary>
        IReadOnlyList<IChoiceBindingEntry> IProductOrderItem.ChoiceBindingEntries
        {
            get { return choiceBindingEntries; }
        }

        /// <summary>
        /// Returns the same list as the public IList property, exposed read-only through the
        /// interface; the next member does the same for group modifiers.
        /// </summary>
        IReadOnlyList<IFixedSimpleChoiceBinding> IProductOrderItem.FixedSimpleModifiers
        {
            get { return fixedSimpleModifiers; }
        }

        IReadOnlyList<IFixedGroupChoiceBinding> IProductOrderItem.FixedGroupModifiers
        {
            get { return fixedGroupModifiers; }
        }
    }
}
