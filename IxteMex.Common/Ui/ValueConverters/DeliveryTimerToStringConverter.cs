/*
 * Renders a signed TimeSpan as total minutes and seconds, treating null as 00:00 and any other
 * non-TimeSpan value as zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(TimeSpan), typeof(string))]
	public sealed class DeliveryTimerToStringConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value == null) {
				return "00:00";
			}

			var timeSpan = value is TimeSpan ? (TimeSpan)value : TimeSpan.Zero;
			var isNegative = timeSpan < TimeSpan.Zero;
			var positive = timeSpan.Duration();
			// The sign is captured before Duration() drops it; for example, minus 1 h 5 min 7 s
			// becomes the minus sign followed by 65:07.
			return (isNegative ? "−" : string.Empty) + FormatPositiveTime(positive);
		}

		private static string FormatPositiveTime(TimeSpan timeSpan) {
			// Minutes are not wrapped at 60, and the int cast truncates any fractional minute.
			var minutes = (int)timeSpan.TotalMinutes;
			return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", minutes, timeSpan.Seconds);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
