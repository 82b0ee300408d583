/*
 * Turns a HardwareType value into its localized name from the hardware-setup resources, for
 * one-way bindings only. The public Convert rejects null and unset input, casts the rest and
 * passes it to the private static overload that holds the mapping. ConvertBack throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data.Hardware;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(HardwareType), typeof(string))]
    public sealed class HardwareTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Overload resolution picks this version only for a HardwareType argument, so the
        /// interface Convert can call it without calling itself.
        /// </summary>
        private static string Convert(HardwareType key)
        {
            switch (key)
            {
                case HardwareType.Printer:
                    return HardwareSetupLocalResources.HardwareTypePrinter;
                case HardwareType.CashRegister:
                    return HardwareSetupLocalResources.HardwareTypeCashRegister;
                case HardwareType.WeightScales:
                    return HardwareSetupLocalResources.HardwareTypeScales;
                default:
                    // Only printer, cash register and weight scales are named. Any other member
                    // throws, so a new hardware type needs its own case here.
                    throw new InvalidEnumArgumentException($"HardwareType.{key} has no converter option.");
            }
        }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            if (value == null || Equals(value, DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            // A boxed value of any other type fails here with an InvalidCastException.
            return Convert((HardwareType)value);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
