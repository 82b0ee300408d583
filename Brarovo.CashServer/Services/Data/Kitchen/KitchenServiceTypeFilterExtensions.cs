/*
 * Turns a kitchen service-type filter either into its localized label or into the order service
 * type enum.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
    public static class KitchenServiceTypeFilterExtensions
    {
        public static string GetLocalizedKitchenFilterName(this KitchenServiceTypeFilter serviceType)
        {
            switch (serviceType)
            {
                case KitchenServiceTypeFilter.Common:
                    return KitchenDisplayLocalResources.CommonServiceTypeFilterLabel;
                case KitchenServiceTypeFilter.DeliveryByCourier:
                    return KitchenDisplayLocalResources.DeliveryByCourierServiceTypeFilterLabel;
                case KitchenServiceTypeFilter.DeliveryPickup:
                    return KitchenDisplayLocalResources.DeliveryPickupServiceTypeFilterLabel;
                default:
                    // Any value other than Common, DeliveryByCourier or DeliveryPickup throws.
                    throw new ArgumentOutOfRangeException(
                        nameof(serviceType),
                        serviceType,
                        "Invalid service type filter.");
            }
        }

        /// <summary>
        /// A plain numeric cast keeps the underlying value unchanged. The result therefore names
        /// the matching service type only where both enums give matching members the same numbers,
        /// and no value is rejected here.
        /// </summary>
        public static OrderServiceTypes ToOrderServiceTypes(this KitchenServiceTypeFilter serviceType)
            => (OrderServiceTypes)serviceType;
    }
}
