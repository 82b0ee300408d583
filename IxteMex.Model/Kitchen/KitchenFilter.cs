using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// The kitchen screen's filter: which sections, cooking statuses and service types it shows,
    /// and whether it is in recall mode. It is immutable; each change gives a new filter.
    /// </summary>
    internal sealed class KitchenFilter
    {
        private readonly HashSet<IRestaurantSection> sections;
        private readonly KitchenProductStatusFilter regularStatusesFilter;
        private readonly KitchenProductStatusFilter recallStatusesFilter;
        private readonly KitchenServiceTypeFilter serviceTypesFilter;
        private readonly bool recallModeFilterIsActive;
        private readonly bool recallModeFilterForOrdersIsActive;

        public KitchenFilter(
            IEnumerable<ISectionModel> sections,
            KitchenProductStatusFilter regularStatusesFilter,
            KitchenProductStatusFilter recallStatusesFilter,
            bool isRecallMode,
            KitchenServiceTypeFilter serviceTypesFilter,
            bool recallModeFilterIsActive,
            bool recallModeFilterForOrdersIsActive)
            : this(new HashSet<IRestaurantSection>(sections.Select(s => s.RestaurantSection)), regularStatusesFilter, recallStatusesFilter,
                isRecallMode, serviceTypesFilter, recallModeFilterIsActive, recallModeFilterForOrdersIsActive, false, false)
        {
        }

        private KitchenFilter(
            HashSet<IRestaurantSection> sections,
            KitchenProductStatusFilter regularStatusesFilter,
            KitchenProductStatusFilter recallStatusesFilter,
            bool isRecallMode,
            KitchenServiceTypeFilter serviceTypesFilter,
            bool recallModeFilterIsActive,
            bool recallModeFilterForOrdersIsActive,
            bool hasOrderDataFilterChanges,
            bool hasProductSortModeChanges)
        {
            this.sections = sections;
            this.regularStatusesFilter = regularStatusesFilter;
            this.recallStatusesFilter = recallStatusesFilter;
            IsRecall = isRecallMode;
            this.serviceTypesFilter = serviceTypesFilter;
            this.recallModeFilterIsActive = recallModeFilterIsActive;
            this.recallModeFilterForOrdersIsActive = recallModeFilterForOrdersIsActive;
            HasOrderDataFilterChanges = hasOrderDataFilterChanges;
            HasProductSortModeChanges = hasProductSortModeChanges;
        }

        public bool IsRecall { get; }

        /// <summary>True when this filter came from settings whose order data filter changed.</summary>
        public bool HasOrderDataFilterChanges { get; }

        /// <summary>True when this filter came from settings whose product sort mode changed.</summary>
        public bool HasProductSortModeChanges { get; }

        /// <summary>
        /// The item's section, status and order service type pass the filter. With
        /// <paramref name="includeRecall"/> cancelled items pass too.
        /// </summary>
        public bool IsMatch(IKitchenOrderItemModel item, bool includeRecall, bool showOnlyNotifications)
        {
            return IsMatch(item.Kitchen, item.Status.CookingStatus, includeRecall, showOnlyNotifications)
                   && (serviceTypesFilter & ToServiceTypeFilter(item.Order.OrderType)) != KitchenServiceTypeFilter.None;
        }

        /// <summary>
        /// The section is one of the filter's and the status is among the shown ones: the recall
        /// statuses in recall mode (never for notifications), the regular statuses otherwise.
        /// </summary>
        public bool IsMatch(ISectionModel kitchen, KitchenProductCookingStatus cookingStatus, bool includeRecall, bool showOnlyNotifications)
        {
            if (kitchen == null || !sections.Contains(kitchen.RestaurantSection))
                return false;

            var statuses = IsRecall && !showOnlyNotifications ? recallStatusesFilter : regularStatusesFilter;
            if (includeRecall)
                statuses |= KitchenProductStatusFilter.Cancelled;

            return (statuses & ToStatusFilter(cookingStatus)) != KitchenProductStatusFilter.None;
        }

        public bool IsCancelled(IKitchenOrderItemModel item)
        {
            return item.Status.CookingStatus == KitchenProductCookingStatus.Cancelled;
        }

        /// <summary>
        /// The recall statuses or the recall mode flags differ between this filter and <paramref name="other"/>.
        /// </summary>
        public bool IsRecallModeSettingsChanged(KitchenFilter other)
        {
            return recallStatusesFilter != other.recallStatusesFilter
                   || recallModeFilterIsActive != other.recallModeFilterIsActive
                   || recallModeFilterForOrdersIsActive != other.recallModeFilterForOrdersIsActive;
        }

        /// <summary>
        /// This filter with the changed settings applied: sections added and removed, status and
        /// service type bits set and cleared.
        /// </summary>
        public KitchenFilter GetFilterWithChanges(KitchenSettingsChangesInfo changes)
        {
            var newSections = new HashSet<IRestaurantSection>(sections.Except(changes.RemovedSections).Concat(changes.AddedSections));
            return new KitchenFilter(
                newSections,
                (regularStatusesFilter & ~changes.RemovedRegularStatuses) | changes.AddedRegularStatuses,
                (recallStatusesFilter & ~changes.RemovedRecallStatuses) | changes.AddedRecallStatuses,
                IsRecall,
                (serviceTypesFilter & ~changes.RemovedServiceTypes) | changes.AddedServiceTypes,
                recallModeFilterIsActive,
                recallModeFilterForOrdersIsActive,
                changes.HasOrderDataChanges,
                changes.HasProductSortModeChanges);
        }

        /// <summary>Notifications do not follow the recall mode: the copy has it off.</summary>
        public KitchenFilter GetFilterForNotifications()
        {
            return WithRecallMode(false);
        }

        public KitchenFilter GetFilterWithInvertedRecallMode()
        {
            return WithRecallMode(!IsRecall);
        }

        private KitchenFilter WithRecallMode(bool isRecallMode)
        {
            return new KitchenFilter(sections, regularStatusesFilter, recallStatusesFilter, isRecallMode, serviceTypesFilter,
                recallModeFilterIsActive, recallModeFilterForOrdersIsActive, false, false);
        }

        /// <summary>Each cooking status is one flag bit, in the order of the status values.</summary>
        private static KitchenProductStatusFilter ToStatusFilter(KitchenProductCookingStatus cookingStatus)
        {
            return (KitchenProductStatusFilter)(1 << (int)cookingStatus);
        }

        private static KitchenServiceTypeFilter ToServiceTypeFilter(IOrderType orderType)
        {
            switch (orderType?.OrderServiceType)
            {
                case OrderServiceTypes.DeliveryByCourier:
                    return KitchenServiceTypeFilter.DeliveryByCourier;
                case OrderServiceTypes.DeliveryPickup:
                    return KitchenServiceTypeFilter.DeliveryPickup;
                default:
                    return KitchenServiceTypeFilter.Common;
            }
        }
    }
}
