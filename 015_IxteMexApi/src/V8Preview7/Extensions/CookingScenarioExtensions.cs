/*
 * Helpers linking the server's kitchen cooking data with the API. One checks whether a status is
 * both selected by a flag filter and enabled in a product's cooking scenario. The other maps
 * server cooking statuses onto API processing statuses.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using KitchenOrderItemProcessingStatus = IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;

namespace IxteMex.Api.V8Preview7.Extensions {
    internal static class CookingScenarioExtensions {
        /// <summary>
        /// The check is true only when filter and current.filter share at least one flag bit and
        /// the scenario's settings for current.status are active. For example, with a filter of A|B
        /// and current.filter B, the bitwise AND is B, so the scenario is then consulted. The
        /// &amp;&amp; short-circuits, so GetStatusSettings is not called when no flag overlaps.
        /// </summary>
        public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter, (KitchenProductStatusFilter filter, KitchenProductCookingStatus status) current) {
            return (filter & current.filter) > 0 && scenario.GetStatusSettings(current.status).IsActive;
        }

        /// <summary>
        /// A one-to-one mapping. Some API names differ from the server names: InQueue maps to
        /// NotCooking, Ready to OrderReady, and Delivered to OrderDelivered.
        /// </summary>
        public static KitchenOrderItemProcessingStatus ToApi(this CashServer.Services.KitchenProductCookingStatus status) {
            switch (status) {
                case CashServer.Services.KitchenProductCookingStatus.InQueue: {
                        return KitchenOrderItemProcessingStatus.NotCooking;
                    }

                case CashServer.Services.KitchenProductCookingStatus.CookingNow: {
                        return KitchenOrderItemProcessingStatus.Cooking;
                    }

                case CashServer.Services.KitchenProductCookingStatus.WaitingNext: {
                        return KitchenOrderItemProcessingStatus.WaitingNext;
                    }

                case CashServer.Services.KitchenProductCookingStatus.Fried: {
                        return KitchenOrderItemProcessingStatus.Fried;
                    }

                case CashServer.Services.KitchenProductCookingStatus.Steamed: {
                        return KitchenOrderItemProcessingStatus.Steamed;
                    }

                case CashServer.Services.KitchenProductCookingStatus.Ready: {
                        return KitchenOrderItemProcessingStatus.OrderReady;
                    }

                case CashServer.Services.KitchenProductCookingStatus.Delivered: {
                        return KitchenOrderItemProcessingStatus.OrderDelivered;
                    }

                // Any status not listed above throws ArgumentOutOfRangeException, and the
                // offending value is included in the exception.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
