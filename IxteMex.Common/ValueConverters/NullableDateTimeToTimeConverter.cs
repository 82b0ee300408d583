/*
 * A WPF converter that formats a bound value using a format string passed as ConverterParameter,
 * showing a single space for a null or unset value. ConvertBack throws, so it works only in
 * one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертер даты в представление
    /// </summary>
    internal sealed class NullableDateTimeToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                value = " ";
            }
            var format = (string)parameter;
            if (string.IsNullOrEmpty(format))
            {
                return value;
            }
            // With the parameter "{0:HH:mm}", a DateTime at 14:05 becomes "14:05", and the space
            // placeholder is inserted unchanged.
            return string.Format(culture, format, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
