/*
 * Describes a date relative to the local current date. Today and tomorrow become localized words,
 * optionally wrapped by a format string given as the parameter. Every other date becomes the long
 * date pattern of the current thread culture.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [UsedImplicitly]
    internal sealed class DateTimeToTodayConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            // Only UnsetValue is filtered above, so null or a non-DateTime value throws at this
            // cast.
            var nextDate = ((DateTime)value).Date;
            var today = DateTime.Now.Date;
            var tomorrow = today.AddDays(1);
            var paramString = parameter as String;

            if (nextDate == today)
                return GetFormatted(paramString, CommonUILocalResources.Today);
            // The parameter format applies only to today and tomorrow. Yesterday, or a date two
            // days ahead, is printed with the "D" pattern and ignores it.
            return nextDate == tomorrow ? GetFormatted(paramString, CommonUILocalResources.Tomorrow) : nextDate.ToString("D");
        }

        /// <summary>
        /// With the format "({0})" the localized word comes back in parentheses. A null or
        /// non-string parameter returns the word alone.
        /// </summary>
        private static String GetFormatted(String format, String text) => format == null ? text : String.Format(format, text);

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
