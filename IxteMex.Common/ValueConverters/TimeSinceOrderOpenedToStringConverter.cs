/*
 * Formats the time elapsed since an order opened at a coarseness that grows with its length:
 * minutes alone, then hours and minutes, then days and hours. Spans of nine days or more show an
 * infinity sign. A boolean parameter picks the template variants that contain whitespace.
 */
using System;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    public sealed class TimeSinceOrderOpenedToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            // The parameter must be null or a boxed bool; any other type throws at the cast.
            var isWhiteSpace = parameter != null && (bool)parameter;
            var interval = (TimeSpan)value;
            if (interval.TotalHours < 1)
                return string.Format(isWhiteSpace ? TableViewsLocalResources.ElapsedMinutesWithWhitespaceTemplate
                                         : TableViewsLocalResources.ElapsedMinutesTemplate, interval.Minutes);
            // Below 24 total hours the Hours component is the whole hour count, so 5 h 40 min
            // passes 5 and 40.
            if (interval.TotalHours < 24)
                return string.Format(isWhiteSpace ? TableViewsLocalResources.ElapsedHoursAndMinutesWithWhitespaceTemplate
                                         : TableViewsLocalResources.ElapsedHoursAndMinutesTemplate, interval.Hours, interval.Minutes);
            // For example 1 day 3 h 20 min passes 1 and 3 and drops the minutes, while 9 days or
            // more falls through to the infinity sign.
            if (interval.Days < 9)
                return string.Format(isWhiteSpace ? TableViewsLocalResources.ElapsedDaysAndHoursWithWhitespaceTemplate
                         : TableViewsLocalResources.ElapsedDaysAndHoursTemplate, interval.Days, interval.Hours);
            return "∞";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
