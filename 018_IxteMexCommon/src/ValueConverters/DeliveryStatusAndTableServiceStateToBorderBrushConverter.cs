/*
 * Chooses a border resource for a delivery order status from the table-status palette. The four
 * pre-cooking statuses map to the new-table resource. Cooking started and the on-time on-way and
 * delivered states map to the printed-dishes one. Cooking completed and the late on-way and
 * delivered states map to the precheque one. Waiting, Closed and Cancelled map to the
 * served-dishes one.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusAndTableServiceStateToBorderBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed with no null guard, so a null binding value throws here.
            switch ((DeliveryOrderStatus)value)
            {
                case DeliveryOrderStatus.Unconfirmed:
                case DeliveryOrderStatus.WaitingTimeToCook:
                case DeliveryOrderStatus.TimeToCook:
                case DeliveryOrderStatus.TimeToCookExceeded:
                    return ThemeManager.TableStatus_New;
                case DeliveryOrderStatus.CookingStarted:
                case DeliveryOrderStatus.OnWayGoesToClient:
                case DeliveryOrderStatus.DeliveredGoesToBase:
                    return ThemeManager.TableStatus_HasPrintedDishes;
                case DeliveryOrderStatus.CookingCompleted:
                case DeliveryOrderStatus.OnWayLatesToClient:
                case DeliveryOrderStatus.DeliveredLatesToBase:
                    return ThemeManager.TableStatus_OrderPrecheque;
                case DeliveryOrderStatus.Waiting:
                case DeliveryOrderStatus.Closed:
                case DeliveryOrderStatus.Cancelled:
                    return ThemeManager.TableStatus_HasServedDishes;
                default:
                    // Packed is not listed, so it throws ArgumentOutOfRangeException like any
                    // other unlisted value.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// One-way only: a binding that tries to write back raises NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
