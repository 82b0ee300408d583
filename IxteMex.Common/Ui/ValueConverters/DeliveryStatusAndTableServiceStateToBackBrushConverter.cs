/*
 * Maps a delivery order status to a ThemeManager value for a one-way WPF binding. Most statuses
 * get the normal page-item value, Waiting alone gets the warning value, and the four on-way and
 * delivered states share one delivery value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class DeliveryStatusAndTableServiceStateToBackBrushConverter : IValueConverter {
		#region Convert methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// The value must be a boxed DeliveryOrderStatus; null makes the unboxing cast throw.
			switch ((DeliveryOrderStatus)value) {
				case DeliveryOrderStatus.Unconfirmed:
				case DeliveryOrderStatus.WaitingTimeToCook:
				case DeliveryOrderStatus.TimeToCook:
				case DeliveryOrderStatus.TimeToCookExceeded:
				case DeliveryOrderStatus.CookingStarted:
				case DeliveryOrderStatus.CookingCompleted:
				case DeliveryOrderStatus.Packed:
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
					// Statuses with no case, such as an undefined numeric value, throw rather than
					// fall back to a default.
					throw new ArgumentOutOfRangeException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
