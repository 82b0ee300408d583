/*
 * Converts kitchen item processing states between the server and API enums in both directions.
 * Each of the seven server states has exactly one API counterpart, so FromApi undoes ToApi for
 * every listed value. Neither direction depends on configuration, unlike the order-level mapping.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class KitchenOrderItemExtensions
    {
        /// <summary>
        /// Three names differ: New becomes NotCooked, Ready becomes Cooked and Served becomes
        /// Finished, and the rest keep their names.
        /// </summary>
        public static KitchenOrderItemProcessingStatus ToApi(this ProductProcessingStatus status)
        {
            switch (status)
            {
                case ProductProcessingStatus.New:
                    return KitchenOrderItemProcessingStatus.NotCooked;
                case ProductProcessingStatus.Sent:
                    return KitchenOrderItemProcessingStatus.Sent;
                case ProductProcessingStatus.Confirmed:
                    return KitchenOrderItemProcessingStatus.Confirmed;
                case ProductProcessingStatus.Cooking:
                    return KitchenOrderItemProcessingStatus.Cooking;
                case ProductProcessingStatus.Packed:
                    return KitchenOrderItemProcessingStatus.Packed;
                case ProductProcessingStatus.Ready:
                    return KitchenOrderItemProcessingStatus.Cooked;
                case ProductProcessingStatus.Served:
                    return KitchenOrderItemProcessingStatus.Finished;
                // Values outside the listed cases, such as an integer cast to the enum, throw
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// Inverse of ToApi: for example Cooked returns Ready and Finished returns Served, so
        /// ToApi(FromApi(x)) equals x for each listed value.
        /// </summary>
        public static ProductProcessingStatus FromApi(this KitchenOrderItemProcessingStatus status)
        {
            switch (status)
            {
                case KitchenOrderItemProcessingStatus.NotCooked:
                    return ProductProcessingStatus.New;
                case KitchenOrderItemProcessingStatus.Sent:
                    return ProductProcessingStatus.Sent;
                case KitchenOrderItemProcessingStatus.Confirmed:
                    return ProductProcessingStatus.Confirmed;
                case KitchenOrderItemProcessingStatus.Cooking:
                    return ProductProcessingStatus.Cooking;
                case KitchenOrderItemProcessingStatus.Packed:
                    return ProductProcessingStatus.Packed;
                case KitchenOrderItemProcessingStatus.Cooked:
                    return ProductProcessingStatus.Ready;
                case KitchenOrderItemProcessingStatus.Finished:
                    return ProductProcessingStatus.Served;
                default:
                    // Unlisted API values throw rather than falling back to a default state.
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
