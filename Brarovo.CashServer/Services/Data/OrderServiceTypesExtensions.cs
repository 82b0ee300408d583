/*
 * Maps an order service type to its localized display name. Each single type gets its own resource
 * text, and the combination of all three maps to the "All" text. Any other value, including a
 * two-flag combination, throws ArgumentOutOfRangeException.
 */
using System;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;

namespace Brarovo.CashServer.Services.Data
{
    public static class OrderServiceTypesExtensions
    {
        public static string GetLocalizedFriendlyName(this OrderServiceTypes orderServiceType)
        {
            switch (orderServiceType) {
                case OrderServiceTypes.Common:
                    return CommonLocalResources.OrderServiceTypeCommon;
                case OrderServiceTypes.DeliveryByCourier:
                    return CommonLocalResources.OrderServiceTypeDeliveryByCourier;
                case OrderServiceTypes.DeliveryPickup:
                    return CommonLocalResources.OrderServiceTypeDeliveryPickup;
                // The combined value has to be listed as its own case because the switch matches
                // exact values, not individual set bits.
                case OrderServiceTypes.Common | OrderServiceTypes.DeliveryByCourier | OrderServiceTypes.DeliveryPickup:
                    return CurrentOrdersLocalResources.All;
                default:
                    throw new ArgumentOutOfRangeException("orderServiceType", orderServiceType, "Invalid order service type.");
            }
        }
    }
}
