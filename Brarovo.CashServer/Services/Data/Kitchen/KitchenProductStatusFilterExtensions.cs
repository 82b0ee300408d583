/*
 * Expands a flags-style status filter into the cooking statuses it selects, yielding one status
 * for each set flag in a fixed order.
 */
using System.Collections.Generic;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public static class KitchenProductStatusFilterExtensions
    {
        /// <summary>
        /// Iteration is deferred, so the flags are tested again each time the result is enumerated.
        /// </summary>
        public static IEnumerable<KitchenProductCookingStatus> StatusFilterToKitchenStatus(this KitchenProductStatusFilter statusFilter)
        {
            // Each flag is tested on its own. For example, Queued | Cooking1 yields Queued and
            // then Cooking1. A zero filter yields nothing, and bits that match no listed flag are
            // ignored.
            if ((statusFilter & KitchenProductStatusFilter.Queued) != 0)
                yield return KitchenProductCookingStatus.Queued;
            if ((statusFilter & KitchenProductStatusFilter.ReadyForCooking) != 0)
                yield return KitchenProductCookingStatus.ReadyForCooking;
            if ((statusFilter & KitchenProductStatusFilter.Cooking1) != 0)
                yield return KitchenProductCookingStatus.Cooking1;
            if ((statusFilter & KitchenProductStatusFilter.Cooking2) != 0)
                yield return KitchenProductCookingStatus.Cooking2;
            if ((statusFilter & KitchenProductStatusFilter.Cooking3) != 0)
                yield return KitchenProductCookingStatus.Cooking3;
            if ((statusFilter & KitchenProductStatusFilter.Cooking4) != 0)
                yield return KitchenProductCookingStatus.Cooking4;
            // ReadyForServing on the filter side maps to CookingCompleted on the status side, so
            // the names do not match one to one.
            if ((statusFilter & KitchenProductStatusFilter.ReadyForServing) != 0)
                yield return KitchenProductCookingStatus.CookingCompleted;
            if ((statusFilter & KitchenProductStatusFilter.Served) != 0)
                yield return KitchenProductCookingStatus.Served;
            if ((statusFilter & KitchenProductStatusFilter.Cancelled) != 0)
                yield return KitchenProductCookingStatus.Cancelled;
        }
    }
}
