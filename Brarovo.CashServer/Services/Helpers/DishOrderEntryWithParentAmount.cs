/*
 * Bundles a dish order entry with where it sits in the order. It is either a top-level entry with
 * its product size, or a modifier under a root order item or a compound item component, carrying
 * that parent's amount. Each constructor sets at most one of ProductSize, ParentOrderItem and
 * ParentOrderEntry and nulls the others, so callers can tell the case by which one is set. The
 * guest id and mark index pass through unchanged.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Helpers
{
    public struct DishOrderEntryWithParentAmount
    {
        /// <summary>
        /// Nullable so ParentAmount can tell "no parent amount" apart from zero; the product-size
        /// constructor always leaves it null.
        /// </summary>
        private readonly decimal? parentAmount;

        public DishOrderEntryWithParentAmount(
            IDishOrderEntry orderEntry, IProductSize productSize, Guid? guestId, int? markIndex = null)
        {
            if (orderEntry == null)
            {
                throw new ArgumentNullException("orderEntry");
            }
            OrderEntry = orderEntry;
            parentAmount = null;
            ParentOrderItem = null;
            ParentOrderEntry = null;
            ProductSize = productSize;
            GuestId = guestId;
            MarkIndex = markIndex;
        }

        /// <summary>
        /// Modifier case under a root order item. The parent amount may still be passed as null, in
        /// which case reading ParentAmount throws.
        /// </summary>
        public DishOrderEntryWithParentAmount(
            IDishOrderEntry orderEntry, decimal? parentAmount, IRootOrderItem parentOrderItem, Guid? guestId, int? markIndex = null)
        {
            if (orderEntry == null)
                throw new ArgumentNullException("orderEntry");
            if (parentOrderItem == null)
                throw new ArgumentNullException("parentOrderItem");
            OrderEntry = orderEntry;
            this.parentAmount = parentAmount;
            ParentOrderItem = parentOrderItem;
            ParentOrderEntry = null;
            ProductSize = null;
            GuestId = guestId;
            MarkIndex = markIndex;
        }

        public DishOrderEntryWithParentAmount(
            IDishOrderEntry orderEntry, decimal? parentAmount, ICompoundItemComponent parentOrderEntry, Guid? guestId, int? markIndex = null)
        {
            if (orderEntry == null)
            {
                throw new ArgumentNullException("orderEntry");
            }
            if (parentOrderEntry == null)
            {
                throw new ArgumentNullException("parentOrderEntry");
            }
            OrderEntry = orderEntry;
            this.parentAmount = parentAmount;
            ParentOrderEntry = parentOrderEntry;
            ParentOrderItem = null;
            ProductSize = null;
            GuestId = guestId;
            MarkIndex = markIndex;
        }

        public IDishOrderEntry OrderEntry { get; }

        public decimal ParentAmount
        {
            get
            {
                // Throws instead of returning a default, so a top-level entry is never read as
                // having a parent amount of 0.
                if (!parentAmount.HasValue)
                    throw new InvalidOperationException("Conventional amount can be used only for modifiers.");
                return parentAmount.Value;
            }
        }

        public IRootOrderItem ParentOrderItem { get; }

        public ICompoundItemComponent ParentOrderEntry { get; }

        public IProductSize ProductSize { get; }

        public Guid? GuestId { get; }

        public int? MarkIndex { get; }
    }
}
