/*
 * Formats an interval boundary from a two-value multi-binding: the boundary DateTime and the
 * current date. The output is hours and minutes, and a boundary on a different day is marked with
 * an asterisk whose side the subclass chooses through PutAsteriskBeforeDate.
 */
using System;
using System.Windows;
using System.Windows.Data;

using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal abstract class IntervalTerminationInDayToStringConverter : IMultiValueConverter
    {
        protected abstract bool PutAsteriskBeforeDate
        {
            get;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A wrong value count throws instead of returning UnsetValue.
            if (values.Length != 2)
            {
                throw new ArgumentException();
            }

            // This check must come before the DateTime cast below, which would throw on
            // UnsetValue.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            var date = values[0] as DateTime?;
            var nowDate = (DateTime)values[1];
            if (date is null)
            {
                // A missing boundary shows the localized no-date text instead of a time.
                return AttendanceLocalResources.NoDate;
            }

            var v = date.Value;
            // Example: a boundary at 23:40 yesterday, compared with today's date, gives "*23:40"
            // for a start or "23:40*" for an end. On the same day it gives "23:40".
            return v.Date == nowDate.Date
                ? v.ToString("HH:mm")
                : v.ToString(PutAsteriskBeforeDate ? "*HH:mm" : "HH:mm*");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
