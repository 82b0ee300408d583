/*
 * Extension methods that give a delivery order's number for display, using a fixed or a localized
 * placeholder when the number is null or empty.
 */
using System;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery
{
    internal static class DeliveryOrderDtoExtensions
    {
        public static string DeliveryNumberWrapper(this DeliveryOrderDto deliveryOrder)
        {
            // A null order throws, while a null number on a valid order gets the placeholder
            // below.
            if (deliveryOrder == null) throw new ArgumentNullException("deliveryOrder");

            return deliveryOrder.DeliveryNumber.IsNullOrEmpty() ? @"(unset)" : deliveryOrder.DeliveryNumber;
        }

        public static string DeliveryNumberWrapperLocalized(this DeliveryOrderDto deliveryOrder)
        {
            if (deliveryOrder == null) throw new ArgumentNullException("deliveryOrder");

            // This is the same choice as DeliveryNumberWrapper, but the placeholder comes from the
            // localized resources.
            return deliveryOrder.DeliveryNumber.IsNullOrEmpty() ? DeliveryLocalResources.DeliveryNumberUnsetWrapper : deliveryOrder.DeliveryNumber;
        }
    }
}
