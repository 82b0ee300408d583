/*
 * Resolves the colour of a delivery's status text from its DeliveryOrderStatus. It keeps the same
 * new group and closed group as the plain foreground converter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.Resources.Theme;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.ValueConverters {
	/// <summary>
	/// Status-text foreground. It differs from the plain foreground converter in three places:
	/// CookingCompleted and Packed use the pre-cheque brush and Waiting uses the block brush.
	/// </summary>
	internal sealed class DeliveryStatusAndTableServiceStateToStatusForegroundConverter : IValueConverter {
		#region Convert methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A null value makes the unboxing cast throw, so the binding source has to supply a
			// status.
			switch ((DeliveryOrderStatus)value) {
				case DeliveryOrderStatus.Unconfirmed:
				case DeliveryOrderStatus.WaitingTimeToCook:
				case DeliveryOrderStatus.TimeToCook:
				case DeliveryOrderStatus.TimeToCookExceeded:
					return ThemeManager.TableStatus_New;
				// CookingStarted, Waiting and the on-time on-way and delivered states reach
				// Block_Normal_Foreground through three separate case groups with identical
				// results.
				case DeliveryOrderStatus.CookingStarted:
					return ThemeManager.Block_Normal_Foreground;
				case DeliveryOrderStatus.CookingCompleted:
				case DeliveryOrderStatus.Packed:
					return ThemeManager.TableStatus_OrderPrecheque;
				case DeliveryOrderStatus.Waiting:
					return ThemeManager.Block_Normal_Foreground;
				case DeliveryOrderStatus.OnWayGoesToClient:
				case DeliveryOrderStatus.DeliveredGoesToBase:
					return ThemeManager.Block_Normal_Foreground;
				case DeliveryOrderStatus.OnWayLatesToClient:
				case DeliveryOrderStatus.DeliveredLatesToBase:
					// For example, OnWayLatesToClient returns the same pre-cheque value as Packed,
					// so a late order and a packed one look alike.
					return ThemeManager.TableStatus_OrderPrecheque;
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
