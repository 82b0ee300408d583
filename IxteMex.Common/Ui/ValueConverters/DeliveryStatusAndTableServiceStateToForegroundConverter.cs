/*
 * Selects the foreground value for a delivery order from its status. It reuses the table-status
 * values for new, late and closed states and the block foreground for cooking and on-time
 * delivery.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class DeliveryStatusAndTableServiceStateToForegroundConverter : IValueConverter {
		#region Convert methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Unboxing requires a DeliveryOrderStatus; null throws before any case is tested.
			switch ((DeliveryOrderStatus)value) {
				case DeliveryOrderStatus.Unconfirmed:
				case DeliveryOrderStatus.WaitingTimeToCook:
				case DeliveryOrderStatus.TimeToCook:
				case DeliveryOrderStatus.TimeToCookExceeded:
					return ThemeManager.TableStatus_New;
				case DeliveryOrderStatus.CookingStarted:
				case DeliveryOrderStatus.CookingCompleted:
				case DeliveryOrderStatus.Packed:
					return ThemeManager.Block_Normal_Foreground;
				case DeliveryOrderStatus.Waiting:
					return ThemeManager.PageItem_Normal_Foreground;
				case DeliveryOrderStatus.OnWayGoesToClient:
				case DeliveryOrderStatus.DeliveredGoesToBase:
					// OnWayGoesToClient and DeliveredGoesToBase return the same block value as the
					// cooking states, while their late counterparts below switch to the pre-cheque
					// value.
					return ThemeManager.Block_Normal_Foreground;
				case DeliveryOrderStatus.OnWayLatesToClient:
				case DeliveryOrderStatus.DeliveredLatesToBase:
					return ThemeManager.TableStatus_OrderPrecheque;
				case DeliveryOrderStatus.Closed:
				case DeliveryOrderStatus.Cancelled:
					return ThemeManager.TableStatus_HasServedDishes;
				default:
					// Any status without a case throws, so each new enum member needs an explicit
					// case here.
					throw new ArgumentOutOfRangeException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
