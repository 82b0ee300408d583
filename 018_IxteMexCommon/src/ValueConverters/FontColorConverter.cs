/*
 * Chooses a dark or light foreground brush that stays readable on a solid background colour. It
 * weighs the colour's red, green and blue channels into a brightness score and compares that score
 * with a threshold. The weights, the threshold and both brushes are settable properties, so each
 * XAML instance can tune them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(Brush), typeof(Brush))]
    public sealed class FontColorConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            var brush = value as SolidColorBrush;
            // Gradient, image and other non-solid brushes yield UnsetValue.
            if (brush == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // With the default weights, white (255,255,255) scores 0.3*255+0.59*255+0.11*255+1 =
            // 256, and pure red scores 77.5. Alpha is ignored.
            var luminance = SensitivityR * brush.Color.R
                            + SensitivityG * brush.Color.G
                            + SensitivityB * brush.Color.B
                            + 1;

            // Scores at or below the threshold count as dark backgrounds and get the light brush,
            // so red at 77.5 gets white text and white at 256 gets black.
            return luminance <= Threshold ? BrushLight : BrushDark;
        }

        public double SensitivityR { get; set; } = 0.3;

        public double SensitivityG { get; set; } = 0.59;

        public double SensitivityB { get; set; } = 0.11;

        /// <summary>
        /// With the default weights summing to 1, scores run from 1 for black to 256 for white.
        /// </summary>
        public double Threshold { get; set; } = 144;

        public Brush BrushDark { get; set; } = ThemeManager.CommonForeground_Black;

        public Brush BrushLight { get; set; } = ThemeManager.CommonForeground_White;

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
