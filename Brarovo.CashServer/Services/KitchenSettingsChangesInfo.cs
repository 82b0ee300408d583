/*
 * Computes what differs between an old and a new kitchen display configuration. It finds sections
 * added and removed, bits switched on or off in the regular-status, recall-status, service-type
 * and order-data filters, and whether the product sort mode changed. All differences are computed
 * once in the constructor and then exposed through read-only properties. HasChanges combines the
 * per-area flags.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services {
    public sealed class KitchenSettingsChangesInfo {
        private readonly IReadOnlyCollection<IRestaurantSection> addedSections;
        private readonly IReadOnlyCollection<IRestaurantSection> removedSections;
        private readonly KitchenProductStatusFilter addedRegularStatuses;
        private readonly KitchenProductStatusFilter removedRegularStatuses;
        private readonly KitchenProductStatusFilter addedRecallStatuses;
        private readonly KitchenProductStatusFilter removedRecallStatuses;

        public KitchenSettingsChangesInfo(
            ICollection<IRestaurantSection> oldSections,
            ICollection<IRestaurantSection> newSections,
            KitchenProductStatusFilter oldRegularStatuses,
            KitchenProductStatusFilter newRegularStatuses,
            KitchenProductStatusFilter oldRecallStatuses,
            KitchenProductStatusFilter newRecallStatuses,
            KitchenServiceTypeFilter oldServiceTypes,
            KitchenServiceTypeFilter newServiceTypes,
            KitchenOrderDataFilter oldOrderDataFilter,
            KitchenOrderDataFilter newOrderDataFilter,
            KitchenProductSortMode oldProductSortMode,
            KitchenProductSortMode newProductSortMode) {
            // Set differences use the sections' default equality, and Except also drops
            // duplicates. Neither collection may be null, because Except throws
            // ArgumentNullException. ToList captures the results so Count in HasSectionsChanges is
            // stable.
            addedSections = newSections.Except(oldSections).ToList();
            removedSections = oldSections.Except(newSections).ToList();
            // (~old) & new keeps the bits set only in the new filter, and (~new) & old keeps those
            // set only in the old one. Example: old 0110 and new 0011 give added 1001 & 0011 =
            // 0001 and removed 1100 & 0110 = 0100.
            addedRegularStatuses = (~oldRegularStatuses) & newRegularStatuses;
            removedRegularStatuses = (~newRegularStatuses) & oldRegularStatuses;
            addedRecallStatuses = (~oldRecallStatuses) & newRecallStatuses;
            removedRecallStatuses = (~newRecallStatuses) & oldRecallStatuses;
            AddedServiceTypes = (~oldServiceTypes) & newServiceTypes;
            RemovedServiceTypes = (~newServiceTypes) & oldServiceTypes;
            AddedOrderData = (~oldOrderDataFilter) & newOrderDataFilter;
            RemovedOrderData = (~newOrderDataFilter) & oldOrderDataFilter;
            // The sort mode is not a flag set, so only a plain inequality is recorded.
            HasProductSortModeChanges = oldProductSortMode != newProductSortMode;
        }

        public IEnumerable<IRestaurantSection> AddedSections => addedSections;

        public IEnumerable<IRestaurantSection> RemovedSections => removedSections;

        public KitchenProductStatusFilter AddedRegularStatuses => addedRegularStatuses;

        public KitchenProductStatusFilter RemovedRegularStatuses => removedRegularStatuses;

        public KitchenProductStatusFilter AddedRecallStatuses => addedRecallStatuses;

        public KitchenProductStatusFilter RemovedRecallStatuses => removedRecallStatuses;

        public KitchenServiceTypeFilter AddedServiceTypes { get; }

        public KitchenServiceTypeFilter RemovedServiceTypes { get; }

        public KitchenOrderDataFilter AddedOrderData { get; }

        public KitchenOrderDataFilter RemovedOrderData { get; }

        /// <summary>
        /// True if any single area reports a change: sections, either status filter, service types,
        /// order data or sort mode.
        /// </summary>
        public bool HasChanges => HasSectionsChanges || HasRegularStatusesChanges || HasRecallStatusesChanges || HasServiceTypesChanges || HasOrderDataChanges || HasProductSortModeChanges;

        public bool HasSectionsChanges => addedSections.Count > 0 || removedSections.Count > 0;

        public bool HasRegularStatusesChanges => addedRegularStatuses != 0 || removedRegularStatuses != 0;

        public bool HasRecallStatusesChanges => addedRecallStatuses != 0 || removedRecallStatuses != 0;

        /// <summary>
        /// Added and removed masks are disjoint by construction, so they can be equal only when
        /// both are zero. This is therefore true exactly when some service-type bit changed; the
        /// same holds for order data below.
        /// </summary>
        public bool HasServiceTypesChanges => AddedServiceTypes != RemovedServiceTypes;

        public bool HasOrderDataChanges => AddedOrderData != RemovedOrderData;

        public bool HasProductSortModeChanges { get; }
    }
}
