/*
 * Describes the deliveries list screen: a read-only observable view of deliveries for the selected
 * time interval, status switches with matching counts, order-type filtering and a settable search
 * string. On this interface the interval is set only through SetInterval, because VisualDateFrom
 * and VisualDateTo have getters only. The model is disposable, so its owner ends its lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    /// <summary>
    /// Three filter kinds, Empty, CourierOrSelfServiceDeliveries and PopupFilter, reported through
    /// CurrentFilterType.
    /// </summary>
    public enum DeliveriesScreenFilterType {
        Empty,
        CourierOrSelfServiceDeliveries
        , PopupFilter
    }
    public interface IDeliveriesListModel : IDisposable {

        IReadOnlyObservableCollection<IDeliveryInfoModel> SelectedTimeIntervalFilteredDeliveries { get; }

        bool ShowDeliveriesForPeriod { get; set; }
        /// <summary>
        /// The seven status switches from ShowUnconfirmed to ShowCancelled each have a read-only
        /// count further down, from UnconfirmedDeliveriesCount to CancelledDeliveriesCount.
        /// </summary>
        bool ShowUnconfirmed { get; set; }
        bool ShowNew { get; set; }
        bool ShowCookingStarted { get; set; }
        bool ShowCookingCompleted { get; set; }
        bool ShowOnWay { get; set; }
        bool ShowClosed { get; set; }
        bool ShowCancelled { get; set; }

        bool ShowCreateNewCourierDelivery { get; }
        bool ShowCreateNewSelfServiceDelivery { get; }

        ReadOnlyCollection<IOrderType> AvailableOrderTypes { get; }

        ReadOnlyCollection<IOrderType> SelectedInFilterOrderTypes { get; }

        void InitOrderTypeFilter();
        void InitOrderTypeButtons();
        SingleCourierAndSelfServiceFilterMode SelectedSingleOrderTypeMode { get; }
        DeliveriesScreenFilterType CurrentFilterType { get; }
        bool OrderTypeSelectorButtonToggled { get; }
        /// <summary>
        /// These three calls take no arguments, so the condition named in each is checked inside
        /// the model.
        /// </summary>
        void ShowCourierDeliveriesIfNeeded();
        void ShowSelfServiceDeliveriesIfNeeded();
        void ShowCourierAndSelfServiceDeliveriesIfNeeded();
        /// <summary>
        /// This is the only member here that takes order types from the caller;
        /// SelectedInFilterOrderTypes itself is exposed as a read-only collection.
        /// </summary>
        void SetFilterPopupResult(IEnumerable<IOrderType> newFilterOrderTypes);

        DateTime VisualDateFrom { get; }

        DateTime VisualDateTo { get; }

        string SelectedTimeIntervalDeliveriesFilterSearchString { get; set; }

        int UnconfirmedDeliveriesCount { get; }

        int NewDeliveriesCount { get; }

        int CookingStartedDeliveriesCount { get; }

        int CookingCompletedDeliveriesCount { get; }

        int OnWayDeliveriesCount { get; }

        int ClosedDeliveriesCount { get; }

        int CancelledDeliveriesCount { get; }

        /// <summary>
        /// Both bounds are passed in one call.
        /// </summary>
        void SetInterval(DateTime dateFrom, DateTime dateTo);

        /// <summary>
        /// These three queries are declared as plain IEnumerable, so the declared type gives
        /// callers no change notification, unlike the observable view above.
        /// </summary>
        IEnumerable<IDeliveryInfoModel> GetUncookedDeliveries();

        IEnumerable<IDeliveryInfoModel> GetWaitingAndOnWayDeliveries();

        IEnumerable<IDeliveryInfoModel> GetWaitingToCookDeliveries();

        bool HasAtLeastTwoActiveFilters { get; }

        bool HasTerminalDeliveryDuration { get; }

        bool FastTransitionToDeliveriesEnabled { get; }
    }
}
