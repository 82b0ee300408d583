/*
 * Formats a span with the short localized hours-and-minutes template using absolute total hours
 * and minutes. It adds a leading hyphen only for a negative span that is not zero at minute
 * precision.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    internal sealed class TimeSpanToShortStringConverter: IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes this unboxing throw, because no null check comes first.
            var interval = (TimeSpan)value;

            string intervalStrTemp = CommonUILocalResources.TimeIntervalShortFormatString;

            var hours = Math.Abs((int)interval.TotalHours);
            var minutes = Math.Abs(interval.Minutes);

            // A negative span under one minute, such as −30 s, yields 0 hours and 0 minutes, so no
            // hyphen is added and a negative zero is avoided.
            if (interval < TimeSpan.Zero && (hours != 0 || minutes != 0))
            {
                if (interval < TimeSpan.Zero)
                {
                    intervalStrTemp = "-" + intervalStrTemp;
                }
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
