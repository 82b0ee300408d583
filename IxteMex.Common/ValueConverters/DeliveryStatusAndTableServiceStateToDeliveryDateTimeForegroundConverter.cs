/*
 * Highlights the delivery date and time while an order is on its way to the client. Both on-way
 * statuses return the goes-to-base delivery resource, and every other status gets the normal
 * page-item foreground.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DeliveryStatusAndTableServiceStateToDeliveryDateTimeForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null yields UnsetValue, so the binding falls back instead of the cast throwing.
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            switch ((DeliveryOrderStatus) value)
            {
                case DeliveryOrderStatus.OnWayGoesToClient:
                case DeliveryOrderStatus.OnWayLatesToClient:
                    return ThemeManager.DeliveryStatus_DeliveryGoesToBase;
                // Every other status, including Packed, Closed and values outside the enum, gets
                // the normal foreground, so unknown statuses do not throw.
                default:
                    return ThemeManager.PageItem_Normal_Foreground;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
