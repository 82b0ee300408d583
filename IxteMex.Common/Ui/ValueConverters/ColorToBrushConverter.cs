/*
 * Converts between an RgbColor and a WPF SolidColorBrush in both directions: Convert builds a
 * brush through two extension conversions, and ConvertBack packs the brush colour back into one
 * integer.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Ui.Helpers;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер для перевода RgbColor в цвет SolidColorBrush.
    /// </summary>
    [ValueConversion(typeof(RgbColor), typeof(SolidColorBrush))]
    public sealed class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is RgbColor)
            {
                RgbColor rgbColor = (RgbColor)value;
                return new SolidColorBrush(rgbColor.ToSystemColor().ToWPFColor());
            }
            // Null or any value that is not an RgbColor gives a null brush.
            return null;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // The direct cast throws InvalidCastException for a non-null value that is not a
            // SolidColorBrush; null passes the cast and returns null below.
            SolidColorBrush systemColor = (SolidColorBrush)value;

            if (systemColor != null)
            {
                // The colour's channels are packed as an ARGB integer for the new RgbColor.
                Color color = systemColor.Color;
                // Opaque white (255, 255, 255, 255) packs to 0xFFFFFFFF, which as an int is -1,
                // because an alpha of 128 or more sets the sign bit.
                return new RgbColor((color.A << 24) | (color.R << 16) | (color.G << 8) | color.B);
            }

            return null;
        }
    }
}
