/*
 * Supports kitchen status handling. One method tests whether a cooking status is both selected by
 * a flag filter and enabled in a product's cooking scenario. The other maps kitchen cooking
 * statuses to V8 API processing statuses.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V8.Extensions
{
    internal static class CookingScenarioExtensions
    {
        /// <summary>
        /// The filter is a flag set, and the status counts only if filter and current.Filter share
        /// at least one set bit. Only then, because &amp;&amp; short-circuits, is the scenario
        /// asked for the status settings. For example, a filter that holds only another status's
        /// flag returns false without reading the scenario.
        /// </summary>
        public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter, (KitchenProductStatusFilter Filter, KitchenProductCookingStatus Status) current)
        {
            return
                (filter & current.Filter) > 0 &&
                scenario.GetStatusSettings(current.Status).IsActive;
        }

        /// <summary>
        /// Kitchen Cooking maps to PROCESSED and ReadyForServing to Ready; the other names match
        /// directly.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
        {
            switch (status)
            {
                case KitchenProductCookingStatus.AwaitingGuestConfirmation:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.AWAITING_GUEST_CONFIRMATION;
                case KitchenProductCookingStatus.Queued:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.NEW;
                case KitchenProductCookingStatus.Cooking1:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.PROCESSED;
                case KitchenProductCookingStatus.CookingCompleted:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Ready;
                case KitchenProductCookingStatus.OnTheWay:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.ON_THE_WAY;
                case KitchenProductCookingStatus.Served:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.Served;
                case KitchenProductCookingStatus.Cancelled:
                    return IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus.CANCELLED;
                default:
                    // Any status not listed above throws, so a new kitchen status needs its own
                    // case here.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
