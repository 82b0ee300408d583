/*
 * Shows numbers as text, replacing a zero with a configurable string and formatting other values
 * with an optional format string.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    [ValueConversion(typeof(Object), typeof(string))]
    public sealed class ReplaceZeroNumericConverter : IValueConverter
    {
        public string ZeroValueReplacer { get; set; }

        public string NumericStringFormat { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only int and decimal zeros count; a double 0.0 is formatted like any other number.
            // ZeroValueReplacer is null when unset.
            if (IsZero(value)) return ZeroValueReplacer;

            // With NumericStringFormat "N2", 12.5m goes through "{0:N2}" to 12.50 in the current
            // culture. Null, or an empty format, returns the value as is.
            return value == null || string.IsNullOrEmpty(NumericStringFormat) ? value : string.Format("{0:" + NumericStringFormat + "}", value);
        }

        private static bool IsZero(object value)
        {
            if (value is int) return ((int)value) == 0;
            if (value is decimal) return ((decimal)value) == decimal.Zero;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
