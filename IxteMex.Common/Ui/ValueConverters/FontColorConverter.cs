/*
 * Picks a dark or light foreground brush that stays readable on a solid background brush. It does
 * this by comparing a weighted brightness of the background colour with a threshold.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof (Brush), typeof (Brush))]
    public sealed class FontColorConverter : IValueConverter
    {
        /// <summary>
        /// The RGB weights default to the common luma coefficients, and green counts most.
        /// </summary>
        public double SensitivityR { get; set; } = 0.3;
        public double SensitivityG { get; set; } = 0.59;
        public double SensitivityB { get; set; } = 0.11;
        /// <summary>
        /// The threshold is on the 0–255 channel scale. Sums above it count as a light background.
        /// </summary>
        public double Threshold { get; set; } = 144;
        public Brush BrushDark { get; set; } = ThemeManager.CommonForeground_Black;
        public Brush BrushLight { get; set; } = ThemeManager.CommonForeground_White;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gradient and other non-solid brushes have no single colour, so the binding falls
            // back.
            if (!(value is SolidColorBrush brush))
            {
                return DependencyProperty.UnsetValue;
            }
            // Alpha is ignored. For example, red (255,0,0) gives 76.5+1=77.5, which is not above
            // 144, so light text is used. Yellow (255,255,0) gives about 228, so dark text is
            // used.
            return (SensitivityR * brush.Color.R
                    + SensitivityG * brush.Color.G
                    + SensitivityB * brush.Color.B + 1 > Threshold) ? BrushDark : BrushLight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
