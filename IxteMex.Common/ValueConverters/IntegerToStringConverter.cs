/*
 * Converts between an int and its text form, using the binding's culture in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(int), typeof(string))]
    internal sealed class IntegerToStringConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Null or a non-int value throws here instead of giving empty text.
            return ((int)value).ToString(culture);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            // Empty or non-numeric text throws rather than returning a default.
            return int.Parse((string)value, culture);
        }
    }
}
