/*
 * Formats a time span as hours and minutes through the full localized format string, with a minus
 * sign for negative spans. Null input gives a localized no-date text, or null when the parameter
 * asks for that.
 */
using System;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    public sealed class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true counts; any other parameter, including the string "True", keeps
            // the no-date text for null input.
            var isNotNull = parameter is bool && (bool) parameter;
            if (value == null)
                return isNotNull ? null : AttendanceLocalResources.NoDate;
            var timeSpan = (TimeSpan)value;
            var format = CommonUILocalResources.TimeIntervalFormatString;
            // The sign is added for any negative span, so -20 s prints as a minus with 0 hours and
            // 0 minutes.
            if (timeSpan < TimeSpan.Zero)
                format = "-" + format;
            return string.Format(format, Math.Abs((int)timeSpan.TotalHours), Math.Abs(timeSpan.Minutes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
