/*
 * Describes a time span in whole days, ignoring its sign. It gives an empty string below one day,
 * a count with the plural word form when the span is exactly N days, and a "more than N days"
 * template otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class TimeSpanToDayStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            var interval = ((TimeSpan)value).Duration();
            int totalDays = interval.Days;
            // Days is the whole-day component, so 36 h gives 1 and 20 h gives 0, which yields the
            // empty string.
            if (totalDays == 0)
                return string.Empty;

            // Exactly 2 days gives "2" followed by the word form picked for 2, while 2 days and 5
            // minutes fails this test and uses the more-than template with 2.
            if (TimeSpan.FromDays(totalDays) == interval)
            {
                var countToWordPluralFormConverter = new CountToWordPluralFormConverter();
                return string.Format("{0} {1}", totalDays,
                     countToWordPluralFormConverter.Convert(totalDays, typeof(string), AttendanceLocalResources.WholeDayWordPluralForms,
                                                  culture));
            }
            return string.Format(AttendanceLocalResources.MoreThanSomeDaysTemplate, totalDays);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
