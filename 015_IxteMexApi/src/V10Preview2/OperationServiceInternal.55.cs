/*
 * Works out which kitchen product cooking statuses the given cooking scenario treats as active. It
 * joins the regular and recall status filters from the kitchen settings into one filter. It then
 * asks the scenario about each of seven statuses in a fixed order and yields those that pass.
 * Being an iterator, it reads the settings and queries the scenario only when enumerated, and
 * again on every new enumeration.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        private static IEnumerable<KitchenProductCookingStatus> GetActiveProductCookingStatuses(ICookingScenario scenario) {
            // The two flag filters are OR-ed, so a status enabled in either the regular or the
            // recall filter counts for the check below.
            var statusesFilter = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;

            // Each check pairs a filter flag with the matching cooking status, and the scenario
            // decides from both whether the status is active. The result order is always WAITING,
            // COOKING, READY, SERVED, CANCELLED, DISMISSED, POSTPONED, with inactive ones skipped.
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.WAITING, KitchenProductCookingStatus.WAITING))) {
                yield return KitchenProductCookingStatus.WAITING;
            }

            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.COOKING, KitchenProductCookingStatus.COOKING))) {
                yield return KitchenProductCookingStatus.COOKING;
            }

            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.READY, KitchenProductCookingStatus.READY))) {
                yield return KitchenProductCookingStatus.READY;
            }

            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.SERVED, KitchenProductCookingStatus.SERVED))) {
                yield return KitchenProductCookingStatus.SERVED;
            }

            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.CANCELLED, KitchenProductCookingStatus.CANCELLED))) {
                yield return KitchenProductCookingStatus.CANCELLED;
            }

            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.DISMISSED, KitchenProductCookingStatus.DISMISSED))) {
                yield return KitchenProductCookingStatus.DISMISSED;
            }

            // If no check passes, the sequence is empty rather than null.
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.POSTPONED, KitchenProductCookingStatus.POSTPONED))) {
                yield return KitchenProductCookingStatus.POSTPONED;
            }
        }
    }
}
