/*
 * Chooses a border value for a delivery order by folding its status into four table-status values
 * from ThemeManager. Pre-cooking states count as new, CookingStarted and the on-time on-way and
 * delivered states as printed dishes, cooked or packed orders and the late states as pre-cheque,
 * and Waiting, Closed and Cancelled as served dishes.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class DeliveryStatusAndTableServiceStateToBorderBrushConverter : IValueConverter {
		#region Convert methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// The groupings differ from the sibling converters: Waiting gets the served-dishes
			// value here, while the back-brush converter gives it the warning value.
			switch ((DeliveryOrderStatus)value) {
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
				case DeliveryOrderStatus.Packed:
				case DeliveryOrderStatus.OnWayLatesToClient:
				case DeliveryOrderStatus.DeliveredLatesToBase:
					return ThemeManager.TableStatus_OrderPrecheque;
				case DeliveryOrderStatus.Waiting:
				case DeliveryOrderStatus.Closed:
				case DeliveryOrderStatus.Cancelled:
					return ThemeManager.TableStatus_HasServedDishes;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
