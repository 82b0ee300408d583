/*
 * Builds a choice binding entry: a child order entry tied to a parent group modifier, a child or
 * simple choice binding and a compound rank, with extra fields for deletion, cooking, secondary
 * event ids, payable amount and commodity mark scanning. It adds these fields to the base builder
 * and caches the built IChoiceBindingEntry in a private field. Invalidate clears that cache, and
 * every base and local setter calls it on each real change before the change goes on to Parent.
 * ToChoiceBindingEntry and ToChildOrderEntry return the cached entry or build and store a new one,
 * so repeated calls with no change in between give the same instance.
 */
using System;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    internal sealed class ChoiceBindingEntryBuilder : ChildOrderEntryBuilder, IChoiceBindingEntryBuilder
    {
        /// <summary>
        /// The group modifier, both bindings and the rank are readonly and fixed at construction;
        /// only the fields below them can change afterwards.
        /// </summary>
        private readonly IProductGroup parentGroupModifer;

        public IProductGroup ParentGroupModifer { get { return parentGroupModifer; } }

        private readonly IFixedChildChoiceBinding childChoiceBinding;

        public IFixedChildChoiceBinding ChildChoiceBinding { get { return childChoiceBinding; } }

        private readonly IFixedSimpleChoiceBinding simpleChoiceBinding;

        public IFixedSimpleChoiceBinding SimpleChoiceBinding { get { return simpleChoiceBinding; } }

        private readonly CompoundOrderRank rank;

        public CompoundOrderRank Rank { get { return rank; } }

        private IOrderDeletionMethod deletionMethod;

        public IOrderDeletionMethod DeletionMethod
        {
            get { return deletionMethod; }
            set
            {
                if (deletionMethod == value)
                {
                    return;
                }
                deletionMethod = value;

                Invalidate();
            }
        }

        private TimeSpan? cookingRequiredTime;

        public TimeSpan? CookingRequiredTime
        {
            get { return cookingRequiredTime; }
            set
            {
                if (cookingRequiredTime == value)
                {
                    return;
                }
                cookingRequiredTime = value;

                Invalidate();
            }
        }

        private Guid copiedFromItemId;

        public Guid CopiedFromItemId
        {
            get { return copiedFromItemId; }
            set
            {
                if (copiedFromItemId == value)
                {
                    return;
                }
                copiedFromItemId = value;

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

        private Guid? itemCookingEventIdSecondary;

        public Guid? ItemCookingEventIdSecondary
        {
            get { return itemCookingEventIdSecondary; }
            set
            {
                if (itemCookingEventIdSecondary == value)
                {
                    return;
                }

                itemCookingEventIdSecondary = value;
                Invalidate();
            }
        }

        private Guid? itemSaleEventIdSecondary;

        public Guid? ItemSaleEventIdSecondary
        {
            get { return itemSaleEventIdSecondary; }
            set
            {
                if (itemSaleEventIdSecondary == value)
                {
                    return;
                }

                itemSaleEventIdSecondary = value;
                Invalidate();
            }
        }

        private int? predefinedPayableAmount;

        public int? PredefinedPayableAmount
        {
            get { return predefinedPayableAmount; }
            set
            {
                if (predefinedPayableAmount == value) return;
                predefinedPayableAmount = value;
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
        /// Cached built entry, where null means it must be rebuilt. ToChoiceBindingEntry fills it,
        /// as does the entry-copying constructor when its source is a finished entry and not a
        /// builder, and Invalidate clears it.
        /// </summary>
        private IChoiceBindingEntry choiceBindingEntry;

        /// <summary>
        /// The parent group and both bindings may be null, and only rank is required. The cache
        /// starts empty, so the first ToChoiceBindingEntry call builds a new entry.
        /// </summary>
        public ChoiceBindingEntryBuilder(Guid id, IProduct dish, IProductGroup parentGroupModifer, IFixedChildChoiceBinding childChoiceBinding, IFixedSimpleChoiceBinding simpleChoiceBinding, CompoundOrderRank rank) : base(id, dish)
        {
            if (rank == null)
            {
                throw new ArgumentNullException("rank");
            }

            this.parentGroupModifer = parentGroupModifer;
            this.childChoiceBinding = childChoiceBinding;
            this.simpleChoiceBinding = simpleChoiceBinding;
            this.rank = rank;
        }

        public ChoiceBindingEntryBuilder(IChoiceBindingEntry choiceBindingEntry) : base(choiceBindingEntry)
        {
            if (choiceBindingEntry == null)
            {
                throw new ArgumentNullException("choiceBindingEntry");
            }

            // A finished entry already holds exactly the copied values, so it is reused as the
            // cached result. A source that is itself an entity builder is never kept or returned
            // from here; a new ChoiceBindingEntry is built on the first request instead.
            if (!(choiceBindingEntry is IEntityBuilder))
            {
                this.choiceBindingEntry = choiceBindingEntry;
            }

            parentGroupModifer = choiceBindingEntry.ParentGroupModifer;
            childChoiceBinding = choiceBindingEntry.ChildChoiceBinding;
            simpleChoiceBinding = choiceBindingEntry.SimpleChoiceBinding;
            rank = choiceBindingEntry.Rank;
            deletionMethod = choiceBindingEntry.DeletionMethod;
            cookingRequiredTime = choiceBindingEntry.CookingRequiredTime;
            copiedFromItemId = choiceBindingEntry.CopiedFromItemId;
            itemCookingEventId = choiceBindingEntry.ItemCookingEventId;
            itemCookingEventIdSecondary = choiceBindingEntry.ItemCookingEventIdSecondary;
            itemSaleEventIdSecondary = choiceBindingEntry.ItemSaleEventIdSecondary;
            predefinedPayableAmount = choiceBindingEntry.PredefinedPayableAmount;
            isCommodityMarkScanningSkipped = choiceBindingEntry.IsCommodityMarkScanningSkipped;
        }

        /// <summary>
        /// Identity, dish, group, bindings and rank come from the arguments, and only the remaining
        /// fields come from the entry. Because of that the source entry is never reused as the
        /// result, and the cache starts empty.
        /// </summary>
        public ChoiceBindingEntryBuilder(Guid id, IProduct dish, IProductGroup parentGroupModifer, IFixedChildChoiceBinding childChoiceBinding, IFixedSimpleChoiceBinding simpleChoiceBinding, CompoundOrderRank rank, IChoiceBindingEntry choiceBindingEntry) : base(id, dish, choiceBindingEntry)
        {
            if (rank == null)
            {
                throw new ArgumentNullException("rank");
            }
            if (choiceBindingEntry == null)
            {
                throw new ArgumentNullException("choiceBindingEntry");
            }

            this.parentGroupModifer = parentGroupModifer;
            this.childChoiceBinding = childChoiceBinding;
            this.simpleChoiceBinding = simpleChoiceBinding;
            this.rank = rank;
            deletionMethod = choiceBindingEntry.DeletionMethod;
            cookingRequiredTime = choiceBindingEntry.CookingRequiredTime;
            copiedFromItemId = choiceBindingEntry.CopiedFromItemId;
            itemCookingEventId = choiceBindingEntry.ItemCookingEventId;
            itemCookingEventIdSecondary = choiceBindingEntry.ItemCookingEventIdSecondary;
            itemSaleEventIdSecondary = choiceBindingEntry.ItemSaleEventIdSecondary;
            predefinedPayableAmount = choiceBindingEntry.PredefinedPayableAmount;
            isCommodityMarkScanningSkipped = choiceBindingEntry.IsCommodityMarkScanningSkipped;
        }

        #region Overrides of ChildOrderEntryBuilder

        /// <summary>
        /// Clears the cache first so that any later ToChoiceBindingEntry call reflects the change,
        /// then forwards to Parent when one is attached; with no parent, only the cache is cleared.
        /// </summary>
        public override void Invalidate()
        {
            if (choiceBindingEntry != null)
            {
                choiceBindingEntry = null;
            }

            if (Parent != null)
            {
                Parent.Invalidate();
            }
        }

        #endregion

        #region Implementation of IItemBuilder<out IChoiceBindingEntry>

        /// <summary>
        /// Builds from the public properties in a fixed positional order, which must match the
        /// ChoiceBindingEntry constructor's parameter order. The assignment inside the ?? stores
        /// the new entry, so two calls with no change between them return the same instance, while
        /// a setter change between them yields a new one.
        /// </summary>
        public IChoiceBindingEntry ToChoiceBindingEntry()
        {
            return choiceBindingEntry ?? (choiceBindingEntry = new ChoiceBindingEntry(Id, Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, PredefinedPrice, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, ItemSaleEventId, Category, PriceListDocumentId, ReleasedProductId, CommodityMark, ParentGroupModifer, ChildChoiceBinding, SimpleChoiceBinding, Rank, DeletionMethod, CookingRequiredTime, CopiedFromItemId, ItemCookingEventId, ItemCookingEventIdSecondary, ItemSaleEventIdSecondary, PredefinedPayableAmount, IsCommodityMarkScanningSkipped));
        }

        #endregion

        #region Implementation of IChildOrderEntryBuilder

        /// <summary>
        /// Sealed, so every route to the child entry goes through the same cache as
        /// ToChoiceBindingEntry.
        /// </summary>
        public sealed override IChildOrderEntry ToChildOrderEntry()
        {
            return ToChoiceBindingEntry();
        }

        #endregion

        #region Overrides of ChildOrderEntryBuilder

        /// <summary>
        /// This is an upper bound only: 98999.901 passes and 98999.902 throws, and zero or negative
        /// amounts are not rejected here. Only the Amount setter runs this check, not the
        /// constructors.
        /// </summary>
        protected override void CheckAmountInternal(decimal value)
        {
            if (value > 98999.901m)
            {
                throw new ArgumentOutOfRangeException("value", value, "Item amount cannot be greater than CommonConstants.MaximumItemAmount * CommonConstants.MaximumModifierAmount");
            }
        }
        #endregion
    }
}
