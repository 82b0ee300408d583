/*
 * Describes the shared source of kitchen items for kitchen screens. Views read the full item set
 * and subscribe to reactive streams for filtered-set changes, notification changes, recall-mode
 * changes and serve-time deviation. Status and amount changes are pushed in as previews, in
 * batches of items. Several screen-wide flags are settable here, so every view that holds this
 * model sees them. The model is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Reactive;

using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IAllKitchenProductsModel : IDisposable
    {
        /// <summary>
        /// Carries Unit, so subscribers only learn that IsRecallMode changed and must read the
        /// property for its new value.
        /// </summary>
        IObservable<Unit> RecallModeChangedObservable { get; }

        IEnumerable<IKitchenOrderItemCookingModel> AllProducts { get; }

        IObservable<KitchenOrderItemsChangesInfo> FilteredProductsSetChanged { get; }

        IObservable<KitchenOrderItemsChangesInfo> NotificationProductsChanged { get; }

        /// <summary>
        /// A method rather than a property, so each call can build a new observable over the
        /// current filtered state.
        /// </summary>
        IObservable<KitchenOrderItemsChangesInfo> GetCurrentStateOfFilteredProductsObservable();

        /// <summary>
        /// Emits TimeSpan values; the name says an initial value comes first, followed by later
        /// changes.
        /// </summary>
        IObservable<TimeSpan> GetServeTimeAverageDeviationChangedWithInitialValue();

        /// <summary>
        /// Each tuple pairs an item with its target status and an optional revision; a null
        /// revision means no revision is given for that item.
        /// </summary>
        void UpdateItemsStatusesPreview(
            IEnumerable<(IKitchenOrderItemModel item, int? revision, ProductProcessingStatus status)> items);

        /// <summary>
        /// Each Pair joins an item to its new amount as a decimal.
        /// </summary>
        void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, decimal>> itemsWithNewAmount);

        bool IsShowDeletedProducts { get; }

        /// <summary>
        /// Settable; changes should also reach subscribers of RecallModeChangedObservable.
        /// </summary>
        bool IsRecallMode { get; set; }

        CookingTimeDisplayMode CookingTimeDisplayMode { get; }

        bool DisableLatenessIndication { get; set; }

        bool IsTimePeakNow { get; set; }

        bool UseTimePeakScheduleNow { get; set; }
    }
}
