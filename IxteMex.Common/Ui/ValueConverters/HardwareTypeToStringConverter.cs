/*
 * Maps a hardware type to its localized name for display in one-way bindings. It follows the same
 * pattern as the gender converter: screen out empty input in the public method, then map through a
 * private switch.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Hardware;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(HardwareType), typeof(string))]
    public sealed class HardwareTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Each supported hardware type resolves to a resource string, so the text follows the
        /// current UI culture.
        /// </summary>
        private static string Convert(HardwareType key)
        {
            switch (key)
            {
                case HardwareType.CashRegister:
                    return HardwareSetupLocalResources.HardwareTypeCashRegister;
                case HardwareType.Printer:
                    return HardwareSetupLocalResources.HardwareTypePrinter;
                case HardwareType.Scales:
                    return HardwareSetupLocalResources.HardwareTypeScales;
                default:
                    // Only the three listed types have labels; any other value throws here, so new
                    // hardware types need a case added.
                    throw new InvalidEnumArgumentException($"HardwareType.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or unset input returns UnsetValue instead of being cast, so an empty binding
            // shows its fallback rather than throwing.
            return !Equals(value, DependencyProperty.UnsetValue) && value != null
                       ? Convert((HardwareType) value)
                       : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
