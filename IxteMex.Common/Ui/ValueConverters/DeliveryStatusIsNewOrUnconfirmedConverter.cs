/*
 * Turns a DeliveryStatus into a bool that is true only for New and Unconfirmed and false for the
 * five other listed statuses.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class DeliveryStatusIsNewOrUnconfirmedConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Null cannot be unboxed to DeliveryStatus and throws.
			var status = (DeliveryStatus)value;
			switch (status) {
				case DeliveryStatus.New:
				case DeliveryStatus.Unconfirmed:
					return true;
				case DeliveryStatus.Waiting:
				case DeliveryStatus.OnWay:
				case DeliveryStatus.Delivered:
				case DeliveryStatus.Closed:
				case DeliveryStatus.Cancelled:
					return false;
				default:
					// Unlisted values throw instead of being treated as false.
					throw new ArgumentOutOfRangeException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
