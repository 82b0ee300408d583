/*
 * Converts a bool into a GridLength so a grid row or column can be shown or collapsed. False
 * always yields zero size. True yields the size described by the string parameter, and falls back
 * to Auto or 1* when that string is missing or cannot be parsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер который преобразует булевое свойство в GridLength.
    /// </summary>
    internal sealed class BoolToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null counts as false; any other value must be a boxed bool for the cast to succeed.
            var isEnabled = value != null && (bool)value;

            double gridLength;

            // A missing or non-string parameter means Auto when enabled.
            string gridLengthValue = parameter as String;
            if (gridLengthValue == null)
                return isEnabled ? GridLength.Auto : new GridLength(0);

            if (gridLengthValue == "Auto")
            { 
                return isEnabled ? GridLength.Auto : new GridLength(0);
            }

            // "2*" trims to "2" and gives two star units; a bare "*" trims to an empty string,
            // fails to parse and so gives one star.
            if (gridLengthValue.EndsWith("*"))
            {
                if (double.TryParse(gridLengthValue.TrimEnd('*'), out gridLength))
                {
                    return isEnabled ? new GridLength(gridLength, GridUnitType.Star) : new GridLength(0);
                }
                else
                {
                    return isEnabled ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
                }
            }
            else
            {
                // "150" gives 150 pixels; text that does not parse, such as "abc", falls back to
                // Auto.
                if (double.TryParse(gridLengthValue, out gridLength))
                {
                    return isEnabled ? new GridLength(gridLength) : new GridLength(0);
                }
                else
                {
                    return isEnabled ? GridLength.Auto : new GridLength(0);
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
