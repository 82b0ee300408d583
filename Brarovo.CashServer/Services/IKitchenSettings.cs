/*
 * Contract for kitchen display settings, covering filters, sort mode, default screen, sounds,
 * popup durations and timing values. Changes are published through three observables:
 * SettingsChanged, CookingTimeDisplayModeChanged and LatenessIndicationChanged. All filter parts
 * are written together through SaveFilter. The default screen, the cooking time display mode and
 * lateness indication each have their own setter.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services
{
	public interface IKitchenSettings
	{
		IEnumerable<IRestaurantSection> Sections { get; }

		KitchenProductStatusFilter ProductRegularStatusesFilter { get; }

		KitchenProductStatusFilter ProductRecallStatusesFilter { get; }

		KitchenServiceTypeFilter ServiceTypesFilter { get; }

		KitchenOrderDataFilter OrderDataFilter { get; }

		KitchenProductSortMode ProductSortMode { get; }

		IObservable<KitchenSettingsChangesInfo> SettingsChanged { get; }

		TimeSpan KitchenOrderObsolescenceDuration { get; }

		TimeSpan ObsoleteKitchenOrderCleanupPeriod { get; }

		KitchenProductsScreen DefaultScreen { get; }

		bool EnableKitchenProductsGroupingByStatus { get; }

		string KitchenNotificationBeepSoundFileName { get; }

		string KitchenCanceledBeepSoundFileName { get; }

		TimeSpan LongClickDurationToSelectDish { get; }

		bool ShowDeletedProductsInKitchenScreen { get; }

		IObservable<CookingTimeDisplayMode> CookingTimeDisplayModeChanged { get; }

		/// <summary>
		/// Both popup durations are nullable, so callers must handle null.
		/// </summary>
		TimeSpan? KitchenCloseDeletedDishPopUpDuration { get; }

		TimeSpan? KitchenModifierAddedPopUpDuration { get; }

		bool KdsTimeRemainingLegacyView { get; }

		/// <summary>
		/// Takes every filter part and the sort mode in one call, so this contract has no way to
		/// update a single filter.
		/// </summary>
		void SaveFilter(KitchenProductStatusFilter regularStatuses, KitchenProductStatusFilter recallStatuses, ICollection<IRestaurantSection> sections, KitchenServiceTypeFilter serviceTypes, KitchenOrderDataFilter orderData, KitchenProductSortMode productSortMode);

		void SetDefaultScreen(KitchenProductsScreen screenKind);

		void SetCookingTimeDisplayMode(CookingTimeDisplayMode displayMode);

		/// <summary>
		/// Has no setter. Changes go through SetLatenessIndication, and LatenessIndicationChanged
		/// carries the new bool.
		/// </summary>
		bool DisableLatenessIndication { get; }

		void SetLatenessIndication(bool disableIndication);

		IObservable<bool> LatenessIndicationChanged { get; }
	}
}
