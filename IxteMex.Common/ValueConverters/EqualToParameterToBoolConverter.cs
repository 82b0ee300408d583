using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// True when the bound value equals the converter parameter, e.g. IsReadOnly from
    /// UseHardwareKeyboard with false as the parameter.
    /// </summary>
    public sealed class EqualToParameterToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
