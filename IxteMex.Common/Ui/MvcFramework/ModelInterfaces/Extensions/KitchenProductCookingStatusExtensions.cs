/*
 * Translates kitchen cooking statuses into filter values and into display names taken from kitchen
 * cooking scenarios. The filter mapping is a plain switch with no shared state. The name lookup
 * asks each given restaurant section's cooking scenario for its settings for the status and
 * combines the names of the active ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenProductCookingStatusExtensions
    {
        #region ToKitchenProductStatusFilter
        /// <summary>
        /// Maps each cooking status one-to-one onto the filter value of the same name (CookingCompleted onto
        /// ReadyForServing); a status
        /// added to the enum must be added here or it throws.
        /// </summary>
        public static KitchenProductStatusFilter ToKitchenProductStatusFilter(this KitchenProductCookingStatus kitchenProductStatus)
        {
            switch (kitchenProductStatus)
            {
                case KitchenProductCookingStatus.Queued:
                    return KitchenProductStatusFilter.Queued;
                case KitchenProductCookingStatus.ReadyForCooking:
                    return KitchenProductStatusFilter.ReadyForCooking;
                case KitchenProductCookingStatus.Cooking1:
                    return KitchenProductStatusFilter.Cooking1;
                case KitchenProductCookingStatus.Cooking2:
                    return KitchenProductStatusFilter.Cooking2;
                case KitchenProductCookingStatus.Cooking3:
                    return KitchenProductStatusFilter.Cooking3;
                case KitchenProductCookingStatus.Cooking4:
                    return KitchenProductStatusFilter.Cooking4;
                case KitchenProductCookingStatus.CookingCompleted:
                    return KitchenProductStatusFilter.ReadyForServing;
                case KitchenProductCookingStatus.Served:
                    return KitchenProductStatusFilter.Served;
                case KitchenProductCookingStatus.Cancelled:
                    return KitchenProductStatusFilter.Cancelled;
                default:
                    throw new ArgumentOutOfRangeException(nameof(kitchenProductStatus), kitchenProductStatus, "Invalid status");
            }
        }
        #endregion

        #region Kitchen Status Scenario

        /// <summary>
        /// Builds the display name of a status across several kitchens, since each section's
        /// cooking scenario can name the same status differently; a null kitchen list throws before
        /// anything is read.
        /// </summary>
        public static string GetCookingStatusName(this KitchenProductCookingStatus status, IEnumerable<IRestaurantSection> kitchens)
        {
            if (kitchens == null) throw new ArgumentNullException("kitchens");
            // Marks the end of the precondition block for Code Contracts tooling, so the null
            // check above counts as a legacy precondition.
            Contract.EndContractBlock();

            // Duplicate sections are read once, sections where the status is inactive add nothing,
            // and equal names collapse in first-seen order; e.g. sections naming the status
            // "Grill", "Grill" and "Oven" give "Grill; Oven".
            return kitchens.Distinct()
                .Select(kitchen => kitchen.CookingScenario.GetStatusSettings(status))
                .Where(statusSettings => statusSettings.IsActive)
                .Select(statusSettings => statusSettings.Name)
                .Distinct()
                .Join("; ");
        }

        #endregion
    }
}
