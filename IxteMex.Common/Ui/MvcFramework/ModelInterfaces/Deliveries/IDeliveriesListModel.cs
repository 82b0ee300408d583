/*
 * Disposable model behind the deliveries list. It keeps deliveries filtered to a time interval and
 * a search string, with a show flag and a count for each status. Order-type filtering is exposed
 * through the available and selected order types, two init methods, the single courier or
 * self-service mode, the Show...IfNeeded methods and the popup result. CurrentFilterType reports
 * which kind of filter is active. Separate methods return the uncooked, waiting-and-on-way and
 * waiting-to-cook deliveries. It also exposes plugin buttons and an optional timer mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	public interface IDeliveriesListModel : IDisposable
	{
		/// <summary>
		/// Filtered view over the deliveries in the selected interval; the interval comes from
		/// SetInterval and the text filter from the search string.
		/// </summary>
		IReadOnlyObservableCollection<IDeliveryInfoModel> SelectedTimeIntervalFilteredDeliveries { get; }
		bool ShowDeliveriesForPeriod { get; set; }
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
		void ShowCourierDeliveriesIfNeeded();
		void ShowSelfServiceDeliveriesIfNeeded();
		void ShowCourierAndSelfServiceDeliveriesIfNeeded();
		/// <summary>
		/// Takes the order types picked in the filter popup as the new order-type filter.
		/// </summary>
		void SetFilterPopupResult(IEnumerable<IOrderType> newFilterOrderTypes);

		DateTime VisualDateFrom { get; }
		DateTime VisualDateTo { get; }
		string SelectedTimeIntervalDeliveriesFilterSearchString { get; set; }

		int UnconfirmedDeliveriesCount { get; }
		int ConfirmAllowedByTimeDeliveriesCount { get; }
		int NewDeliveriesCount { get; }
		int CookingStartedDeliveriesCount { get; }
		int CookingCompletedDeliveriesCount { get; }
		int OnWayDeliveriesCount { get; }
		int ClosedDeliveriesCount { get; }
		int CancelledDeliveriesCount { get; }
		/// <summary>
		/// Sets both bounds of the delivery interval in one call, so there is no moment when only
		/// one bound has changed.
		/// </summary>
		void SetInterval(DateTime dateFrom, DateTime dateTo);
		IEnumerable<IDeliveryInfoModel> GetUncookedDeliveries();
		IEnumerable<IDeliveryInfoModel> GetWaitingAndOnWayDeliveries();
		IEnumerable<IDeliveryInfoModel> GetWaitingToCookDeliveries();
		bool HasAtLeastTwoActiveFilters { get; }
		bool HasTerminalDeliveryDuration { get; }
		bool FastTransitionToDeliveriesEnabled { get; }
		bool CanEditOrderWithFiscalizationErrorSetting { get; set; }

		IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }
		/// <summary>
		/// Nullable, so a missing timer mode is kept apart from every value of the enum.
		/// </summary>
		DeliveryTimerMode? DeliveryTimerMode { get; set; }
	}
}
