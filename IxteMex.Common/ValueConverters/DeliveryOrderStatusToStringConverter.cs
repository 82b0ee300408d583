/*
 * Produces the localized label for a delivery order status, both for WPF bindings and for code
 * that needs the text directly. The static Convert holds the mapping. The instance Convert guards
 * against null and UnsetValue, calls it, and can recase the result when the converter parameter is
 * a boolean true. Several statuses share one label, so the text alone cannot tell them apart.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Extensions;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// ParameterType documents the optional bool that switches on sentence casing.
    /// </summary>
    [ValueConversion(typeof(DeliveryOrderStatus), typeof(string), ParameterType = typeof(bool))]        
    public sealed class DeliveryOrderStatusToStringConverter : IValueConverter
    {
        /// <summary>
        /// Public static, so callers outside a binding get the same text. Unlike the brush
        /// converters, this mapping includes Packed.
        /// </summary>
        public static string Convert(DeliveryOrderStatus key)
        {
            switch (key)
            {
                case DeliveryOrderStatus.Unconfirmed:
                    return BrdLocalResources.DeliveryOrderStatusUnconfirmed;
                case DeliveryOrderStatus.WaitingTimeToCook:
                    return BrdLocalResources.DeliveryOrderStatusWaitingToCook;
                // Exceeded cooking time shows the same label as time to cook. The on-way and
                // delivered pairs below likewise merge their on-time and late variants.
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
                    return BrdLocalResources.DeliveryOrderStatusOnWay;
                case DeliveryOrderStatus.OnWayLatesToClient:
                    return BrdLocalResources.DeliveryOrderStatusOnWay;
                case DeliveryOrderStatus.DeliveredGoesToBase:
                    return BrdLocalResources.DeliveryOrderStatusDelivered;
                case DeliveryOrderStatus.DeliveredLatesToBase:
                    return BrdLocalResources.DeliveryOrderStatusDelivered;
                case DeliveryOrderStatus.Closed:
                    return BrdLocalResources.DeliveryOrderStatusClosed;
                case DeliveryOrderStatus.Cancelled:
                    return BrdLocalResources.DeliveryOrderStatusCancelled;
                default:
                    // Only a message is passed, so the exception carries no parameter name or enum
                    // type.
                    throw new InvalidEnumArgumentException(string.Format("DeliveryOrderStatus.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue and null pass straight through as UnsetValue, so the binding can apply
            // its fallback.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            var result = Convert((DeliveryOrderStatus)value);

            // The parameter must be a boxed bool. A ConverterParameter written as plain text in
            // XAML arrives as a string and leaves the label unchanged.
            if (parameter is bool && (bool)parameter)
            {
                // Uppercases the first character with the current culture and lowercases the rest
                // invariantly, e.g. "COOKING STARTED" becomes "Cooking started". The label must
                // not be empty, since Substring(0, 1) throws on an empty string.
                result = string.Concat(result.Substring(0, 1).ToUpper(), result.Substring(1).ToLowerInvariant());
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
