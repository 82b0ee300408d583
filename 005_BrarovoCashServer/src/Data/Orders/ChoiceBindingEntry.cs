/*
 * Represents a child order entry tied to its dish through exactly one kind of choice binding,
 * either a simple one or a child one, and adds cooking data, a rank, a deletion method and
 * secondary event ids to the fields of ChildOrderEntry. The public constructor hands the shared
 * fields to the base constructor, which checks the dish, then checks the rank, stores its own
 * fields and finally validates how the two bindings and the parent group modifier combine. The
 * private constructor does none of these checks.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal sealed class ChoiceBindingEntry : ChildOrderEntry, IChoiceBindingEntry, ICookingDishOrderEntry
    {
        /// <summary>
        /// Set exactly when ChildChoiceBinding is set, as CheckInvariants enforces on the
        /// public-constructor path.
        /// </summary>
        public IProductGroup ParentGroupModifer
        {
            get { return parentGroupModifer; }
        }

        public IFixedChildChoiceBinding ChildChoiceBinding
        {
            get { return childChoiceBinding; }
        }

        public IFixedSimpleChoiceBinding SimpleChoiceBinding
        {
            get { return simpleChoiceBinding; }
        }

        public CompoundOrderRank Rank
        {
            get { return rank; }
        }

        public IOrderDeletionMethod DeletionMethod
        {
            get { return deletionMethod; }
        }

        public TimeSpan? CookingRequiredTime
        {
            get { return cookingRequiredTime; }
        }

        [DontSerializeIfDefaultValue]
        // ReSharper disable once InconsistentNaming
        private readonly Guid copiedFromItemId;

        public Guid CopiedFromItemId
        {
            get { return copiedFromItemId; }
        }

        public Guid ItemCookingEventId
        {
            get { return itemCookingEventId; }
        }

        public Guid? ItemCookingEventIdSecondary { get { return itemCookingEventIdSecondary; } }

        public Guid? ItemSaleEventIdSecondary { get { return itemSaleEventIdSecondary; } }

        public int? PredefinedPayableAmount
        {
            get { return predefinedPayableAmount; }
        }

        public bool IsCommodityMarkScanningSkipped
        {
            get
            {
                return isCommodityMarkScanningSkipped;
            }
        }

        [DefaultType(typeof(ProductGroup))]
        private readonly IProductGroup parentGroupModifer;

        [DefaultType(typeof(FixedChildChoiceBinding))]
        private readonly IFixedChildChoiceBinding childChoiceBinding;

        [DefaultType(typeof(FixedSimpleChoiceBinding))]
        private readonly IFixedSimpleChoiceBinding simpleChoiceBinding;

        private readonly CompoundOrderRank rank;

        private readonly IOrderDeletionMethod deletionMethod;

        private readonly TimeSpan? cookingRequiredTime;

        private readonly Guid itemCookingEventId;

        private readonly Guid? itemCookingEventIdSecondary;

        private readonly Guid? itemSaleEventIdSecondary;

        private readonly int? predefinedPayableAmount;

        private readonly bool isCommodityMarkScanningSkipped;

        /// <summary>
        /// Assigns nothing and skips CheckInvariants, so an instance built this way has no binding
        /// at all and a null rank.
        /// </summary>
        private ChoiceBindingEntry()
        {
        }

        /// <summary>
        /// Arguments up to commodityMark go to ChildOrderEntry in the same positions; the rest
        /// belong to this type.
        /// </summary>
        public ChoiceBindingEntry(Guid id,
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
                                  ICommodityMarkInfo commodityMark,
                                  IProductGroup parentGroupModifer,
                                  IFixedChildChoiceBinding childChoiceBinding,
                                  IFixedSimpleChoiceBinding simpleChoiceBinding,
                                  CompoundOrderRank rank,
                                  IOrderDeletionMethod deletionMethod,
                                  TimeSpan? cookingRequiredTime,
                                  Guid copiedFromItemId,
                                  Guid itemCookingEventId,
                                  Guid? itemCookingEventIdSecondary,
                                  Guid? itemSaleEventIdSecondary,
                                  int? predefinedPayableAmount,
                                  bool isCommodityMarkScanningSkipped)
            : base(id,
                   amount,
                   dish,
                   dishCustomName,
                   fixedPrice,
                   confirmedResultSum,
                   predefinedPrice,
                   fixedVat,
                   fixedIncludeNdsInDishPrice,
                   fixedVatSum,
                   itemSaleEventId,
                   category,
                   priceListDocumentId,
                   releasedProductId,
                   commodityMark)
        {
            // This runs after the base constructor, so a null dish is reported before a null rank.
            if (rank == null) throw new ArgumentNullException("rank");

            this.parentGroupModifer = parentGroupModifer;
            this.childChoiceBinding = childChoiceBinding;
            this.simpleChoiceBinding = simpleChoiceBinding;
            this.rank = rank;
            this.deletionMethod = deletionMethod;
            this.cookingRequiredTime = cookingRequiredTime;
            this.copiedFromItemId = copiedFromItemId;
            this.itemCookingEventId = itemCookingEventId;
            this.itemCookingEventIdSecondary = itemCookingEventIdSecondary;
            this.itemSaleEventIdSecondary = itemSaleEventIdSecondary;
            this.predefinedPayableAmount = predefinedPayableAmount;
            this.isCommodityMarkScanningSkipped = isCommodityMarkScanningSkipped;

            // Must stay after the assignments above, since CheckInvariants reads the properties,
            // which return the just-set fields.
            CheckInvariants();
        }

        /// <summary>
        /// Allows exactly two shapes: a simple binding with no child binding and no parent group
        /// modifier, or a child binding together with a parent group modifier and no simple
        /// binding. For example, child set, simple null and parent group null passes the first two
        /// tests and fails the fourth.
        /// </summary>
        private void CheckInvariants()
        {
            if (ChildChoiceBinding == null && SimpleChoiceBinding == null)
            {
                throw new ArgumentException("Both simple and child bindings are null.");
            }
            if (ChildChoiceBinding != null && SimpleChoiceBinding != null)
            {
                throw new ArgumentException("Both simple and child bindings are not null.");
            }
            // Once the first two tests pass exactly one binding is set, so these two tests tie the
            // parent group modifier to the child binding alone.
            if (ChildChoiceBinding == null && ParentGroupModifer != null)
            {
                throw new ArgumentException("Child binding is null, but parent group modifier is not null.");
            }
            if (ChildChoiceBinding != null && ParentGroupModifer == null)
            {
                throw new ArgumentException("Child binding is not null, but parent group modifier is null.");
            }
        }
    }
}
