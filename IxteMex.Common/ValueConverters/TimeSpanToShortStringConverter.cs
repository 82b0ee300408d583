/*
 * Formats a time span as hours and minutes through the short localized format string, always using
 * absolute values. A minus is prefixed only when the span is negative and its hours or minutes are
 * nonzero.
 */
using System;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class TimeSpanToShortStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var timeSpan = (TimeSpan)value;
            var format = CommonUILocalResources.TimeIntervalShortFormatString;

            var totalHours = Math.Abs((int)timeSpan.TotalHours);
            var minutes = Math.Abs(timeSpan.Minutes);

            // For example -30 s truncates to 0 hours and 0 minutes and gets no minus, while -1 h
            // 30 min gives 1 and 30 with a minus.
            if (timeSpan < TimeSpan.Zero && (totalHours !=0 || minutes != 0))
            {
                if (timeSpan < TimeSpan.Zero)
                    format = "-" + format;
            }

            return string.Format(format, totalHours, minutes);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
