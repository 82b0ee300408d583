/*
 * Formats a batch expiration countdown as text. Spans of one hour or more use an
 * hours-minutes-seconds pattern, shorter spans a minutes-seconds pattern, and negative spans get a
 * leading minus sign.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using IxteMex.Localization.Resources;

    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class ProductBatchExpirationTimerToStringConverter : IValueConverter
    {
        private static readonly TimeSpan OneHour = TimeSpan.FromHours(1);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            var duration = (TimeSpan)value;

            // The sign is taken off first so both patterns format the absolute value.
            // TimeSpan.MinValue would make Duration throw OverflowException.
            var isNegative = duration < TimeSpan.Zero;
            var absDuration = duration.Duration();
            if (!isNegative) return ConvertDurationToString(absDuration);

            return "−" + ConvertDurationToString(absDuration);
        }

        private static string ConvertDurationToString(TimeSpan duration)
        {
            // Hours come from TotalHours, so whole days fold into the hour count: 26h 5m 3s gives
            // 26, 5, 3, while 59m 30s gives 59, 30 in the shorter pattern.
            return duration >= OneHour 
                ? string.Format(ProductStocksLocalResources.ProductBatchExpirationTimerFormatHoursMinutesSeconds, (int)duration.TotalHours, duration.Minutes, duration.Seconds)
                : string.Format(ProductStocksLocalResources.ProductBatchExpirationTimerFormatMinutesSeconds, (int)duration.TotalMinutes, duration.Seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
