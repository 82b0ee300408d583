/*
 * Turns the time since an order was opened into a localized label whose precision drops as the
 * span grows. It shows minutes under an hour, hours and minutes under a day, days and hours under
 * nine days, and the infinity sign after that. A boolean true parameter picks the template
 * variants with trailing whitespace, and null or unset input gives the unset marker.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    public sealed class TimeSinceOrderOpenedToStringConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            // A non-null parameter that is not a boolean makes this cast throw, and only true
            // picks the whitespace templates.
            bool evaluateWhitecharAfter = parameter != null && ((bool)parameter==true);

            var interval = (TimeSpan)value;

            // A negative span also has TotalHours below 1, so it lands here and prints its
            // (negative) minute count.
            if (interval.TotalHours < 1)   // <1h    N мин
            {
                return evaluateWhitecharAfter 
                    ? string.Format(TableViewsLocalResources.ElapsedMinutesWithWhitespaceTemplate, interval.Minutes)
                    : string.Format(TableViewsLocalResources.ElapsedMinutesTemplate, interval.Minutes);
            }

            if (interval.TotalHours < 24) // <24h    N ч M мин
            {
                return evaluateWhitecharAfter 
                    ? string.Format(TableViewsLocalResources.ElapsedHoursAndMinutesWithWhitespaceTemplate, interval.Hours, interval.Minutes)
                    : string.Format(TableViewsLocalResources.ElapsedHoursAndMinutesTemplate, interval.Hours, interval.Minutes);
            }

            // TotalHours is at least 24 here, so Days is at least 1. For example, 3 days 5 h 40
            // min prints 3 and 5, and the minutes are dropped.
            if (interval.Days < 9)        // <9d     N дн M ч
            {
                return evaluateWhitecharAfter 
                    ? string.Format(TableViewsLocalResources.ElapsedDaysAndHoursWithWhitespaceTemplate, interval.Days, interval.Hours)
                    : string.Format(TableViewsLocalResources.ElapsedDaysAndHoursTemplate, interval.Days, interval.Hours);
            }

            return "∞";                   // >=9d
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
