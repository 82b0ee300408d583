/*
 * Describes a span in whole days, ignoring its sign. Under one day it gives an empty string, and
 * exactly N days gives N followed by the correctly pluralized day word. Anything longer than N
 * whole days uses the localized "more than N days" template.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class TimeSpanToDayStringConverter: IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            TimeSpan interval = ((TimeSpan)value).Duration();

            int days = interval.Days;
            if (days == 0)
            {
                return string.Empty;
            }
            // This matches only exact whole days: 2 days gives "2" plus the day word, while 2 days
            // and 1 second falls through to the template with days = 2.
            if (TimeSpan.FromDays(days) == interval)
            {
                var converter = new CountToWordPluralFormConverter();
                // The day word comes from CountToWordPluralFormConverter, with the localized
                // plural forms passed as its parameter.
                return $"{days} {converter.Convert(days, typeof(string), AttendanceLocalResources.WholeDayWordPluralForms, culture)}";
            }
            return string.Format(AttendanceLocalResources.MoreThanSomeDaysTemplate, days);
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
