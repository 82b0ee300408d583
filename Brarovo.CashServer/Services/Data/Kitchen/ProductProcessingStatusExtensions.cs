/*
 * Steps a product processing status forward or back by one. It also maps a status to the cooking
 * status used by kitchen filters, telling queued idle items from ready ones by whether an
 * estimated cooking start exists.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public static class ProductProcessingStatusExtensions
    {
        /// <summary>
        /// Returns the next underlying integer value. This is the next stage only if the enum
        /// declares its stages with consecutive values in processing order. Only Served is
        /// rejected.
        /// </summary>
        public static ProductProcessingStatus NextStatus(this ProductProcessingStatus currentStatus)
        {
            if (currentStatus == ProductProcessingStatus.Served)
            {
                throw new ArgumentOutOfRangeException(nameof(currentStatus), currentStatus, "currentStatus must be less than Served");
            }
            currentStatus++;
            return currentStatus;
        }

        /// <summary>
        /// Mirror of NextStatus: it returns the integer value one lower and rejects only Idle.
        /// </summary>
        public static ProductProcessingStatus PreviousStatus(this ProductProcessingStatus currentStatus)
        {
            if (currentStatus == ProductProcessingStatus.Idle)
            {
                throw new ArgumentOutOfRangeException(nameof(currentStatus), currentStatus, "currentStatus must be greater than Idle");
            }
            currentStatus--;
            return currentStatus;
        }

        public static KitchenProductCookingStatus CalculateCookingStatus(this ProductProcessingStatus productProcessingStatus, DateTime? estimatedCookingBeginTime)
        {
            switch (productProcessingStatus)
            {
                case ProductProcessingStatus.Idle:
                    // An idle product with no estimated cooking start is Queued. Once any start
                    // time is set, it is ReadyForCooking.
                    return estimatedCookingBeginTime == null ? KitchenProductCookingStatus.Queued : KitchenProductCookingStatus.ReadyForCooking;
                case ProductProcessingStatus.Processing1:
                    return KitchenProductCookingStatus.Cooking1;
                case ProductProcessingStatus.Processing2:
                    return KitchenProductCookingStatus.Cooking2;
                case ProductProcessingStatus.Processing3:
                    return KitchenProductCookingStatus.Cooking3;
                case ProductProcessingStatus.Processing4:
                    return KitchenProductCookingStatus.Cooking4;
                case ProductProcessingStatus.Processed:
                    return KitchenProductCookingStatus.CookingCompleted;
                case ProductProcessingStatus.Served:
                    return KitchenProductCookingStatus.Served;
                default:
                    // Any value other than the seven listed statuses throws NotSupportedException.
                    throw new NotSupportedException(nameof(productProcessingStatus));
            }
        }
    }
}
