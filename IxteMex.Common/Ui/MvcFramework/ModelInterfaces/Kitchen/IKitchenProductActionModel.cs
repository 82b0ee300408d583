/*
 * Describes the action panel for chosen kitchen items. It exposes the order, the chosen items,
 * their block, screen settings and the all-products model. Paired flags show each status button
 * and mark the current status, and the custom processing stages have display names. A settable
 * amount to change works with a nullable maximum for partial changes.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductActionModel
    {
        IKitchenOrderModel Order { get; }

        IEnumerable<IKitchenOrderItemModel> ProductModels { get; }

        IKitchenBlock KitchenBlock { get; }
        
        KitchenScreenSettings ScreenSettings { get; }

        bool CanChangeStatus { get; }
        
        IAllKitchenProductsModel AllKitchenProducts { get; }

        /// <summary>
        /// Each Show flag controls whether a status button is visible; the matching Is flags below
        /// mark the current status.
        /// </summary>
        bool ShowIdleStatusButton { get; }

        bool ShowProcessing1StatusButton { get; }

        bool ShowProcessing2StatusButton { get; }

        bool ShowProcessing3StatusButton { get; }

        bool ShowProcessing4StatusButton { get; }

        bool ShowProcessedStatusButton { get; }

        bool ShowServedStatusButton { get; }

        /// <summary>
        /// Separate from ShowIdleStatusButton, so the idle button can be visible and still be
        /// unusable.
        /// </summary>
        bool CanSetIdleStatus { get; }

        string Processing1StatusName { get; }

        string Processing2StatusName { get; }

        string Processing3StatusName { get; }

        string Processing4StatusName { get; }

        bool IsIdleStatus { get; }

        bool IsProcessing1Status { get; }

        bool IsProcessing2Status { get; }

        bool IsProcessing3Status { get; }

        bool IsProcessing4Status { get; }

        bool IsProcessedStatus { get; }

        bool IsServedStatus { get; }

        bool IsPackedStatusEnabled { get; }

        bool CanShowProductAssemblyChart { get; }

        /// <summary>
        /// Nullable, so no limit is kept apart from a limit of zero.
        /// </summary>
        decimal? CurrentAmountMax { get; }
        
        IKitchenOrderItemModel CurrentItemModel { get; }

        /// <summary>
        /// Settable and nullable; a null amount means no amount has been chosen.
        /// </summary>
        decimal? CurrentAmountToChange { get; set; }
    }
}
