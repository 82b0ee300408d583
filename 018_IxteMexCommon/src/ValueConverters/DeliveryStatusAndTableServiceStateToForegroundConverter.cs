/*
 * Picks a text foreground for a delivery order status from theme resources, splitting the route
 * into on-time and late pairs. OnWayGoesToClient and DeliveredGoesToBase get the normal block
 * foreground, while their Lates counterparts get the precheque resource. Pre-cooking statuses use
 * the new-table resource and both cooking stages the block foreground. Waiting uses the page-item
 * foreground, and Closed and Cancelled the served-dishes resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusAndTableServiceStateToForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is unboxed directly, so a null value throws here.
            switch ((DeliveryOrderStatus)value)
            {
                case DeliveryOrderStatus.Unconfirmed:
                case DeliveryOrderStatus.WaitingTimeToCook:
                case DeliveryOrderStatus.TimeToCook:
                case DeliveryOrderStatus.TimeToCookExceeded:
                    return ThemeManager.TableStatus_New;
                case DeliveryOrderStatus.CookingStarted:
                case DeliveryOrderStatus.CookingCompleted:                
                    return ThemeManager.Block_Normal_Foreground;
                // Waiting is the only status that gets the page-item foreground in this mapping.
                case DeliveryOrderStatus.Waiting:
                    return ThemeManager.PageItem_Normal_Foreground;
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
                    // Packed and unknown values throw ArgumentOutOfRangeException rather than
                    // returning a resource.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
