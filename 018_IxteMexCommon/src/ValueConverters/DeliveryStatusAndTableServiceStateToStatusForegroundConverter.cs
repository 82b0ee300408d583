/*
 * Gives a delivery status label its foreground. It matches the general foreground converter in
 * this folder except in two cases. CookingCompleted uses the precheque resource instead of the
 * block foreground. Waiting uses the block foreground instead of the page-item one. Pre-cooking
 * statuses get the new-table resource, and Closed and Cancelled the served-dishes one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusAndTableServiceStateToStatusForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes this unboxing cast throw, since nothing checks it first.
            switch ((DeliveryOrderStatus)value)
            {
                case DeliveryOrderStatus.Unconfirmed:
                case DeliveryOrderStatus.WaitingTimeToCook:
                case DeliveryOrderStatus.TimeToCook:
                case DeliveryOrderStatus.TimeToCookExceeded:
                    return ThemeManager.TableStatus_New;
                case DeliveryOrderStatus.CookingStarted:
                    return ThemeManager.Block_Normal_Foreground;
                // A completed order shares the precheque resource with the late on-way and
                // delivered statuses, so both show in the same colour.
                case DeliveryOrderStatus.CookingCompleted:
                    return ThemeManager.TableStatus_OrderPrecheque;
                // Waiting returns the block foreground here, the same resource as CookingStarted
                // and the on-time route statuses.
                case DeliveryOrderStatus.Waiting:
                    return ThemeManager.Block_Normal_Foreground;
                case DeliveryOrderStatus.OnWayGoesToClient:
                case DeliveryOrderStatus.DeliveredGoesToBase:
                    return ThemeManager.Block_Normal_Foreground;
                case DeliveryOrderStatus.OnWayLatesToClient:
                case DeliveryOrderStatus.DeliveredLatesToBase:
                    return ThemeManager.TableStatus_OrderPrecheque;
                case DeliveryOrderStatus.Closed:
                case DeliveryOrderStatus.Cancelled:
                    return ThemeManager.TableStatus_HasServedDishes;
                default:
                    // Packed and unlisted values throw ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
