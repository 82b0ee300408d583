/*
 * Formats a service time as total hours and minutes through the localized interval template, after
 * passing it through CeilToMinutes. A negative span is formatted by its absolute value with a
 * leading minus sign (U+2212), and null gives the unset marker.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof (TimeSpan), typeof (string))]
    internal sealed class TimePayServiceTimeToStringConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null
                ? DependencyProperty.UnsetValue
                : ConvertToString(((TimeSpan)value).CeilToMinutes());
        }

        private static string ConvertToString(TimeSpan interval)
        {
            // Duration takes the absolute value, so −1 h 30 min prints as the minus sign followed
            // by 1 and 30, keeping both placeholders non-negative.
            return interval < TimeSpan.Zero
                ? "−" + FormatInterval(interval.Duration())
                : FormatInterval(interval);
        }

        private static string FormatInterval(TimeSpan interval)
        {
            // TotalHours is used instead of Hours, so 26 h 5 min fills the template with 26 and 5,
            // not 2 and 5.
            return string.Format(CommonUILocalResources.TimeIntervalFormatString, (int)interval.TotalHours, interval.Minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
