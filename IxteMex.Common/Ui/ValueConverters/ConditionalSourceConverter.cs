/*
 * Passes values to the target unchanged and writes them back to the source only when the converter
 * parameter is a boxed true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal sealed class ConditionalSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is bool) || !(bool) parameter)
            {
                // A string "True" parameter is not a bool, so it also blocks write-back.
                return Binding.DoNothing;
            }

            return value;
        }
    }
}
