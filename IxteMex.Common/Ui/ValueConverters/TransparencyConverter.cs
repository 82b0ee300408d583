/*
 * Returns a new solid brush with the source brush's colour and an alpha taken from the converter
 * parameter, which is parsed with the invariant culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(SolidColorBrush), typeof(SolidColorBrush))]
    internal sealed class TransparencyConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color = ((SolidColorBrush)value).Color;
            double transparency = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            // Alpha is the truncation of 256 × parameter − 1, so 1 gives 255 and 0.5 gives 127. A
            // parameter of 0 or less, or above 257/256, falls outside the byte range and makes
            // ToByte throw.
            return new SolidColorBrush(Color.FromArgb(System.Convert.ToByte((int)(256 * transparency - 1)), color.R, color.G, color.B));
        }
    
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
