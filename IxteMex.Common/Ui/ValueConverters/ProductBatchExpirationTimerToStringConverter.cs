#region

using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Localization.Resources;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
	/// <summary>
	/// Конвертер таймера срока годности партии продукта в строку.
	/// </summary>
	[ValueConversion(typeof(TimeSpan), typeof(string))]
	internal sealed class ProductBatchExpirationTimerToStringConverter : IValueConverter
	{
		/// <summary>
		/// Час
		/// </summary>
		private static readonly TimeSpan OneHour = TimeSpan.FromHours(1);

		#region Implementation of IValueConverter

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object Convert([CanBeNull] object value, [NotNull] Type targetType, [NotNull] object parameter, [NotNull] CultureInfo culture)
		{
            // A null timer shows as an empty string, not as zero.
            if (value == null)
            {
				return string.Empty;
            }
            
            // The sign is recorded first and the magnitude formatted separately, so an expired
            // batch shows as, say, "−5:03" and is not a wrong negative component.
            var timeSpanValue = (TimeSpan) value;
            var isPast = timeSpanValue < TimeSpan.Zero;
            var timeSpan = timeSpanValue.Duration();
            // The minus sign is U+2212, not the ASCII hyphen.
            return isPast ? "−" + ConvertDurationToString(timeSpan) : ConvertDurationToString(timeSpan);
		}

		/// <summary>
		/// From one hour on, whole hours come from TotalHours, so 26h 5m 3s shows as 26 hours with
		/// no day part; below an hour TotalMinutes is used, so 59m 59s shows as 59 minutes.
		/// </summary>
		private static string ConvertDurationToString(TimeSpan duration) =>
			duration >= OneHour
				? string.Format(
					ProductStocksLocalResources.ProductBatchExpirationTimerFormatHoursMinutesSeconds,
					(int) duration.TotalHours,
					duration.Minutes,
					duration.Seconds)
				: string.Format(
					ProductStocksLocalResources.ProductBatchExpirationTimerFormatMinutesSeconds,
					(int) duration.TotalMinutes,
					duration.Seconds);

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object ConvertBack(
			object value,
			[NotNull] Type targetType,
			[NotNull] object parameter,
			[NotNull] CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
