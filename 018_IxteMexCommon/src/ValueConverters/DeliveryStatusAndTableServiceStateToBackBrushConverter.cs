/*
 * Maps a delivery order status to one of three theme resources for a one-way WPF binding. Statuses
 * from unconfirmed through cooking completed, plus Closed and Cancelled, get the normal page-item
 * foreground. Waiting gets the warning foreground. The two on-way and two delivered statuses share
 * the goes-to-base delivery resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusAndTableServiceStateToBackBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed DeliveryOrderStatus. A null value makes this unboxing cast
            // throw NullReferenceException before any case is tested.
            switch ((DeliveryOrderStatus)value)
            {
                case DeliveryOrderStatus.Unconfirmed:
                case DeliveryOrderStatus.WaitingTimeToCook:
                case DeliveryOrderStatus.TimeToCook:
                case DeliveryOrderStatus.TimeToCookExceeded:
                case DeliveryOrderStatus.CookingStarted:
                case DeliveryOrderStatus.CookingCompleted:                
                case DeliveryOrderStatus.Closed:
                case DeliveryOrderStatus.Cancelled:
                    return ThemeManager.PageItem_Normal_Foreground;
                case DeliveryOrderStatus.Waiting:
                    return ThemeManager.PageItem_Warning_Foreground;
                case DeliveryOrderStatus.OnWayGoesToClient:
                case DeliveryOrderStatus.OnWayLatesToClient:
                case DeliveryOrderStatus.DeliveredGoesToBase:
                case DeliveryOrderStatus.DeliveredLatesToBase:
                    return ThemeManager.DeliveryStatus_DeliveryGoesToBase;
                default:
                    // Packed and any other status not listed above land here and throw
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
