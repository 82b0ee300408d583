/*
 * Contracts for a kitchen product screen: a list of products grouped by status, with one selected
 * item and page scrolling, and an editor for its filters. The filter editor gives each option its
 * own model for sections, statuses and service types. Each of these carries an IsChecked flag or a
 * StatusMode, and most carry a products count. The Aggregated properties and the Get methods
 * return the current choice as service-layer filter and sort values. Small enums classify urgency,
 * selection granularity and whether a status filter applies to regular or recall items.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenProductsByStatusModel : IKitchenProductsBaseModel
	{
		ICollection<IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel> Items { get; }
		IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel SelectedItem { get; }
		void SelectItem(IKitchenOrderItemsGroupByStatusWithAdditionalInfoModel selectedItem);

		void ScrollPageUp();
		void ScrollPageDown();
	}

	/// <summary>
	/// IDisposable, so whoever creates the filter editor must dispose it when it is no longer used.
	/// </summary>
	public interface IKitchenProductsFilterEditModel : IDisposable
	{
		IEnumerable<IKitchenSectionFilterModel> Sections { get; }

		/// <summary>
		/// Recall and regular selections share the KitchenProductStatusFilter type but are kept as
		/// two independent values.
		/// </summary>
		KitchenProductStatusFilter AggregatedRecallStatus { get; }
		KitchenProductStatusFilter AggregatedRegularStatus { get; }
		KitchenServiceTypeFilter AggregatedServiceType { get; }
		KitchenOrderDataFilter AggregatedOrderData { get; }

		/// <summary>
		/// StatusModels is the full observable set, and VisibleStatusModels is a separate sequence
		/// that the IsVisible flag on each status model can narrow.
		/// </summary>
		IReadOnlyObservableCollection<IKitchenStatusFilterModel> StatusModels { get; }
		IEnumerable<IKitchenStatusFilterModel> VisibleStatusModels { get; }

		IKitchenServiceTypeFilterModel CommonServiceTypeModel { get; }
		IKitchenServiceTypeFilterModel DeliveryServiceTypeModel { get; }
		IKitchenServiceTypeFilterModel DeliveryPickupServiceTypeModel { get; }

		IEnumerable<IKitchenOrderDataFilterModel> OrderDataFilters { get; }

		IEnumerable<IKitchenProductSortModeModel> KitchenProductSortModes { get; }

		IReadOnlyObservableCollection<IKdsTabButtonModel> AvailableTabButtonsTypes { get; }

		int AllProductsCount { get; }

		IEnumerable<IKitchenNotificationSettingModel> NotificationSettings { get; }

		KitchenProductSortMode GetSelectedProductSortMode();
		ICollection<IRestaurantSection> GetSelectedSections();

		/// <summary>
		/// Looks up the status model for one filter value, so callers can reach a specific status
		/// without scanning StatusModels.
		/// </summary>
		IKitchenStatusFilterModel GetStatusFilterModel(KitchenProductStatusFilter statusFilter);

		#region SelectedModels

		IKitchenSectionFilterModel SelectedSection { get; set; }
		IKitchenStatusFilterModel SelectedRegularStatus { get; set; }
		IKitchenStatusFilterModel SelectedRecallStatus { get; set; }

		/// <summary>
		/// The IsAll flags are settable booleans kept beside the per-item IsChecked flags of
		/// section and status models.
		/// </summary>
		bool IsAllStatusesChecked { get; set; }
		bool IsAllSectionsChecked { get; set; }
		bool IsAllRecallsChecked { get; set; }

		/// <summary>
		/// Several options appear twice, as a plain flag and a Selected flag (IsTimePeak and
		/// IsTimePeakSelected, for example), so two states are kept for each option.
		/// </summary>
		bool IsTimePeak { get; set; }
		bool IsTimePeakBySchedule { get; set; }
		bool UseTimePeakSchedule { get; set; }
		bool IsTimePeakSelected { get; set; }
		bool UseTimePeakScheduleSelected { get; set; }

		bool DisplayRemainingCookingTimeSelected { get; set; }
		bool DisplayRemainingCookingTime { get; set; }

		bool LatenessSelected { get; set; }

		bool Lateness { get; set; }

		bool IsLatenessButtonVisible { get; set; }

		#endregion
	}

	public interface IKitchenSectionFilterModel
	{
		ISectionModel Kitchen { get; }
		int ProductsCount { get; set; }
		bool IsChecked { get; set; }
	}

	public interface IKitchenServiceTypeFilterModel
	{
		KitchenServiceTypeFilter ServiceType { get; set; }
		bool IsChecked { get; set; }
		string Name { get; set; }
	}

	public interface IKitchenStatusFilterModel
	{
		KitchenProductStatusFilter Status { get; }
		/// <summary>
		/// AlwaysInRecall is read-only while StatusMode is settable, so the mode can change but
		/// this flag cannot be set through the interface.
		/// </summary>
		bool AlwaysInRecall { get; }

		int ProductsCount { get; set; }

		KitchenStatusFilterMode StatusMode { get; set; }

		bool IsVisible { get; set; }
		string Name { get; set; }
	}

	public enum KitchenProductUrgencyStatus
	{
		/// <summary>
		/// The explicit values fix the numeric codes, so reordering members does not change them.
		/// </summary>
		Vip = 0,
		SoftOverdue = 1,
		HardOverdue = 2,
	}

	public enum KitchenProductsSelectionMode
	{
		None,
		Block,
		Item
	}

	/// <summary>
	/// Used by StatusMode on status filter models, matching the separate SelectedRegularStatus and
	/// SelectedRecallStatus on the filter editor.
	/// </summary>
	public enum KitchenStatusFilterMode
	{
		None,
		Regular,
		Recall
	}
}
