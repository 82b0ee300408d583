/*
 * Extension helpers for kitchen cooking statuses: stepping a status to the next one in enum order,
 * and mapping a cooking status onto the coarser product processing status.
 */
using System;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services {
    public static class KitchenProductCookingStatusExtensions {
        /// <exception cref="ArgumentOutOfRangeException"> status must be less than Served </exception>
        public static KitchenProductCookingStatus NextStatus(this KitchenProductCookingStatus currentStatus) {
            // Only Served is rejected. Any other value is incremented by one in the enum's
            // underlying numbering, so the result follows the declaration order of
            // KitchenProductCookingStatus.
            if(currentStatus == KitchenProductCookingStatus.Served) {
                throw new ArgumentOutOfRangeException(nameof(currentStatus), currentStatus, $"{nameof(currentStatus)} must be less than {nameof(KitchenProductCookingStatus.Served)}");
            }
            ++currentStatus;
            return currentStatus;
        }

        public static ProductProcessingStatus ConvertToProcessingStatus(this KitchenProductCookingStatus productCookingStatus) {
            // Queued and ReadyForCooking both map to Idle, so this mapping cannot be reversed.
            // Each CookingN maps to ProcessingN of the same number.
            switch (productCookingStatus) {
                case KitchenProductCookingStatus.Queued:
                case KitchenProductCookingStatus.ReadyForCooking: return ProductProcessingStatus.Idle;
                case KitchenProductCookingStatus.Cooking1: return ProductProcessingStatus.Processing1;
                case KitchenProductCookingStatus.Cooking2: return ProductProcessingStatus.Processing2;
                case KitchenProductCookingStatus.Cooking3: return ProductProcessingStatus.Processing3;
                case KitchenProductCookingStatus.Cooking4: return ProductProcessingStatus.Processing4;
                case KitchenProductCookingStatus.CookingCompleted: return ProductProcessingStatus.Processed;
                case KitchenProductCookingStatus.Served: return ProductProcessingStatus.Served;
				// Any value not listed, such as a numeric value cast to the enum without a
				// matching member, throws NotSupportedException.
				default: throw new NotSupportedException();
			}
        }
    }
}
