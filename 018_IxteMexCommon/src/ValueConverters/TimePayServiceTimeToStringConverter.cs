/*
 * Formats a time span as hours and minutes through a localized format string, after first passing
 * it through CeilToMinutes. Negative spans get a leading minus sign, and null input gives
 * UnsetValue.
 */
using System;
using System.Windows.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class TimePayServiceTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
                return ConvertToString(((TimeSpan)value).CeilToMinutes());
            return System.Windows.DependencyProperty.UnsetValue;
        }

        private static string ConvertToString(TimeSpan interval)
        {
            // Duration gives the absolute span, so the digits are always positive and the sign
            // comes only from the prefix, which is the Unicode minus character.
            if (interval < TimeSpan.Zero)
                return "−" + FormatInterval(interval.Duration());
            return FormatInterval(interval);
        }

        private static string FormatInterval(TimeSpan interval)
        {
            // TotalHours is truncated to int, so hours are not capped at 23; a span of 26 h 5 min
            // formats with 26 and 5.
            return string.Format(CommonUILocalResources.TimeIntervalFormatString,
                                 (int)interval.TotalHours, interval.Minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
