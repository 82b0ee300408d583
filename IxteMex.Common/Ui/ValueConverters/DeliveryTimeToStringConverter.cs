/*
 * Formats an optional delivery date and time for display, returning null when there is none.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(DateTime), typeof(string))]
	internal sealed class DeliveryTimeToStringConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			var deliveryDateTime = (DateTime?)value;
			if (!deliveryDateTime.HasValue) {
				return null;
			}

			// Any moment after today's midnight, future days included, shows only the short time
			// pattern; midnight today or earlier is shown as day/month followed by 24-hour time.
			return deliveryDateTime > DateTime.Today
				? $"{deliveryDateTime:t}"
					: $"{deliveryDateTime:dd/MM HH:mm}";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
