/*
 * Makes a copy of a solid brush with its colour unchanged and its alpha set from a fractional
 * transparency parameter, which is parsed with invariant culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(SolidColorBrush), typeof(SolidColorBrush))]
    internal sealed class TransparencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = ((SolidColorBrush)value).Color;
            var transparency = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            // The alpha is 256 × transparency − 1, truncated; 1 gives 255 and 0.5 gives 127, and
            // the result must lie within 0 to 255 for ToByte to accept it.
            return new SolidColorBrush(Color.FromArgb(System.Convert.ToByte((int)((256 * transparency) - 1)), color.R, color.G, color.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
