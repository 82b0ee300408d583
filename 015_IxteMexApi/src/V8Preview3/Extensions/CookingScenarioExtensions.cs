/*
 * Holds two helpers for kitchen cooking states. One decides whether a cooking status is active for
 * a status filter and a cooking scenario. The other maps the server's cooking-status enum onto the
 * API's order-item processing status, one case at a time.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class CookingScenarioExtensions
    {
        /// <summary>
        /// Both conditions must hold for true. The requested filter must share at least one bit
        /// with the filter paired to the current status, and the scenario's settings for that
        /// status must be marked active.
        /// </summary>
        public static bool IsStatusActive(
            this IProductCookingScenario scenario,
            KitchenProductStatusFilter filter,
            (KitchenProductStatusFilter filter, KitchenProductCookingStatus status) current)
        {
            var status = current.status;
            // Because of the short-circuit &&, GetStatusSettings is only called when the flag sets
            // overlap. A filter with no bits in common returns false without reading scenario
            // settings.
            return (filter & current.filter) > 0 && scenario.GetStatusSettings(status).IsActive;
        }

        public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
        {
            switch (status)
            {
                case KitchenProductCookingStatus.NotSet:
                    return KitchenOrderItemProcessingStatus.NotSet;
                case KitchenProductCookingStatus.KitchenFirst:
                    return KitchenOrderItemProcessingStatus.KitchenFirst;
                case KitchenProductCookingStatus.Cooking:
                    return KitchenOrderItemProcessingStatus.Cooking;
                case KitchenProductCookingStatus.Ready:
                    return KitchenOrderItemProcessingStatus.Ready;
                case KitchenProductCookingStatus.Other:
                    return KitchenOrderItemProcessingStatus.Other;
                case KitchenProductCookingStatus.InBilling:
                    return KitchenOrderItemProcessingStatus.InBilling;
                case KitchenProductCookingStatus.Billed:
                    return KitchenOrderItemProcessingStatus.Billed;
                default:
                    // Any value not listed, such as a member added to the server enum later,
                    // throws here instead of mapping silently. New members need a matching case.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
