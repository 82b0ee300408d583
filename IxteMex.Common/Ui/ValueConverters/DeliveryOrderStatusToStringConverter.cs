/*
 * Turns a delivery order status into its localized caption. The static Convert maps each status to
 * a resource string. The binding Convert calls it and can normalize capitalization when the
 * parameter is true. Null and unset values pass through as UnsetValue, and conversion back is not
 * supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер для описания статуса заказа службы доставки.
    /// </summary>
    [UsedImplicitly]
    [ValueConversion(typeof(DeliveryOrderStatus), typeof(String), ParameterType = typeof(Boolean))]
    public sealed class DeliveryOrderStatusToStringConverter : IValueConverter
    {
        public static String Convert(DeliveryOrderStatus key)
        {
            switch (key)
            {
                case DeliveryOrderStatus.Unconfirmed:
                    return BrdLocalResources.DeliveryOrderStatusUnconfirmed;
                case DeliveryOrderStatus.WaitingTimeToCook:
                    return BrdLocalResources.DeliveryOrderStatusWaitingToCook;
                // Paired statuses share one caption. The exceeded variant of time-to-cook and both
                // the on-time and late variants of on-way and delivered show the same text, so
                // lateness cannot be seen from this string.
                case DeliveryOrderStatus.TimeToCook:
                case DeliveryOrderStatus.TimeToCookExceeded:
                    return BrdLocalResources.DeliveryOrderStatusTimeToCook;
                case DeliveryOrderStatus.CookingStarted:
                    return BrdLocalResources.DeliveryOrderStatusCookingStarted;
                case DeliveryOrderStatus.CookingCompleted:
                    return BrdLocalResources.DeliveryOrderStatusCookingCompleted;
                case DeliveryOrderStatus.Packed:
                    return BrdLocalResources.PackedDeliveryOrder;
                case DeliveryOrderStatus.Waiting:
                    return BrdLocalResources.DeliveryOrderStatusWaiting;
                case DeliveryOrderStatus.OnWayGoesToClient:
                case DeliveryOrderStatus.OnWayLatesToClient:
                    return BrdLocalResources.DeliveryOrderStatusOnWay;
                case DeliveryOrderStatus.DeliveredGoesToBase:
                case DeliveryOrderStatus.DeliveredLatesToBase:
                    return BrdLocalResources.DeliveryOrderStatusDelivered;
                case DeliveryOrderStatus.Closed:
                    return BrdLocalResources.DeliveryOrderStatusClosed;
                case DeliveryOrderStatus.Cancelled:
                    return BrdLocalResources.DeliveryOrderStatusCancelled;
                default:
                    // Unlisted values, such as an integer cast to DeliveryOrderStatus, throw
                    // InvalidEnumArgumentException with the value in the message.
                    throw new InvalidEnumArgumentException(String.Format("DeliveryOrderStatus.{0} has no converter option.", key));
            }
        }
        
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Reference comparison is enough because UnsetValue is a single static object. A value
            // of any other type fails the cast on the next line.
            if (value == DependencyProperty.UnsetValue || value == null)
                return DependencyProperty.UnsetValue;
            var result = Convert((DeliveryOrderStatus)value);
            // Only a boxed true Boolean triggers re-casing, so a plain XAML string "True" leaves
            // the text as it is. The caption must be non-empty for Substring(0, 1). For example,
            // "ON THE WAY" becomes "On the way", with the first letter upper-cased in the current
            // culture and the rest lower-cased invariantly.
            if (parameter is Boolean && (Boolean)parameter)
                result = result.Substring(0, 1).ToUpper() + result.Substring(1).ToLowerInvariant();
            return result;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
