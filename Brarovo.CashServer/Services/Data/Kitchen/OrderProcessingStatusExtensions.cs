/*
 * Derives an order-level processing status from a product-level one and turns an order status into
 * localized status text. The text for the last two processing stages depends on a kitchen setting
 * that is read through the global ServiceFactory on every call rather than cached.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public static class OrderProcessingStatusExtensions
    {
        /// <summary>
        /// Each product status maps to the order status with the same name. Any other value throws
        /// NotSupportedException, whose message is only the parameter name.
        /// </summary>
        public static OrderProcessingStatus CalculateOrderStatus(this ProductProcessingStatus productProcessingStatus)
        {
            switch (productProcessingStatus)
            {
                case ProductProcessingStatus.Idle:
                    return OrderProcessingStatus.Idle;
                case ProductProcessingStatus.Processing1:
                    return OrderProcessingStatus.Processing1;
                case ProductProcessingStatus.Processing2:
                    return OrderProcessingStatus.Processing2;
                case ProductProcessingStatus.Processing3:
                    return OrderProcessingStatus.Processing3;
                case ProductProcessingStatus.Processing4:
                    return OrderProcessingStatus.Processing4;
                case ProductProcessingStatus.Processed:
                    return OrderProcessingStatus.Processed;
                case ProductProcessingStatus.Served:
                    return OrderProcessingStatus.Served;
                default:
                    throw new NotSupportedException(nameof(productProcessingStatus));
            }
        }

        public static string ToKithcenOrderStatusString(this OrderProcessingStatus orderProcessingStatus)
        {
            switch (orderProcessingStatus)
            {
                // Idle and the first three processing stages give the new and started texts
                // whatever the settings are.
                case OrderProcessingStatus.Idle:
                    return KitchenDisplayLocalResources.CookingNewStatusName;
                case OrderProcessingStatus.Processing1:
                case OrderProcessingStatus.Processing2:
                case OrderProcessingStatus.Processing3:
                    return KitchenDisplayLocalResources.CookingStartedStatusName;
                case OrderProcessingStatus.Processing4:
                    // When packed status on cooking is enabled, the whole text scale shifts one
                    // step forward. Stage four reads as completed and Processed reads as packed.
                    // When the setting is disabled, stage four still reads as started and
                    // Processed reads as completed.
                    return ServiceFactory.Instance.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ?
                        KitchenDisplayLocalResources.CookingCompletedStatusName : KitchenDisplayLocalResources.CookingStartedStatusName;
                case OrderProcessingStatus.Processed:
                    return ServiceFactory.Instance.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ?
                        KitchenDisplayLocalResources.ProcessingStatusPackedName : KitchenDisplayLocalResources.CookingCompletedStatusName;
                case OrderProcessingStatus.Served:
                    return KitchenDisplayLocalResources.ProcessingStatusServedName;
                default:
                    // Any value outside the listed statuses throws.
                    throw new ArgumentOutOfRangeException(nameof(orderProcessingStatus), orderProcessingStatus, null);
            }
        }
    }
}
