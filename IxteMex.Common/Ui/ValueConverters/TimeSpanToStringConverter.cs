/*
 * Formats a span as absolute hours and minutes with the localized interval template and prefixes a
 * hyphen when the span is negative. A null value gives the localized no-date text, or null when
 * the parameter is boolean true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion (typeof(TimeSpan), typeof(string))]
    public sealed class TimeSpanToStringConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool evaluateNull = parameter is bool && ((bool)parameter);

            if (value == null)
            {
                return evaluateNull ? null : AttendanceLocalResources.NoDate;
            }

            var interval = (TimeSpan)value;

            string intervalStrTemp = CommonUILocalResources.TimeIntervalFormatString;

            // The cast truncates toward zero before Abs is applied, so −1 h 30 min gives 1 and 30
            // behind a hyphen. A span of −30 s still gets the hyphen and prints as a negative
            // zero.
            var hours = Math.Abs((int)interval.TotalHours);
            var minutes = Math.Abs(interval.Minutes);

            if (interval < TimeSpan.Zero)
            {
                intervalStrTemp = "-" + intervalStrTemp;
            }

            return string.Format(intervalStrTemp, hours, minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
