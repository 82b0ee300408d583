/*
 * Maps RestaurantPrintOption to localized hardware-setup text. The static Convert holds the
 * switch, and the IValueConverter Convert guards against null and UnsetValue before delegating to
 * it. The converter cannot convert back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="RestaurantPrintOption"/> в строку.
    /// </summary>
    [ValueConversion(typeof(RestaurantPrintOption), typeof(string))]
    public sealed class CashRegisterRestaurantPrintOptionToStringConverter: IValueConverter
    {
        /// <summary>
        /// None, Tape and TapeAndCr are mapped; any other value throws InvalidEnumArgumentException
        /// with the value in its message, and the attribute suppresses the analyzer warning for the
        /// unlisted cases.
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        public static string Convert(RestaurantPrintOption key)
        {
            switch (key)
            {
                case RestaurantPrintOption.None:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionNone;
                case RestaurantPrintOption.Tape:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionTape;
                case RestaurantPrintOption.TapeAndCr:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionTapeAndCr;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(
                        string.Format("RestaurantPrintOption.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and UnsetValue become UnsetValue; anything else is unboxed as
            // RestaurantPrintOption, so a binding source of another type fails the cast.
            return value != null && !object.Equals(value, DependencyProperty.UnsetValue)
                ? Convert((RestaurantPrintOption) value)
                : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws on any write-back, so the binding has to be one-way.
            throw new NotSupportedException();
        }
    }
}
