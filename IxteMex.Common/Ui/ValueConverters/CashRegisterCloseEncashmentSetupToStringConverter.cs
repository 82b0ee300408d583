/*
 * Maps each CashRegisterCloseEncashmentSetup value to its localized display string. The static
 * Convert holds the mapping and can be called from code. The binding Convert passes null and
 * UnsetValue through and hands everything else to the static overload. The converter works in one
 * direction only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters {
    /// <summary>
    /// Конвертирует <see cref="CashRegisterCloseEncashmentSetup"/> в строку.
    /// </summary>
    [ValueConversion(typeof(CashRegisterCloseEncashmentSetup), typeof(string))]
    public sealed class CashRegisterCloseEncashmentSetupToStringConverter: IValueConverter {
        /// <summary>
        /// Exactly three members are mapped; any other value, such as an integer cast to the enum,
        /// throws InvalidEnumArgumentException naming that value.
        /// </summary>
        public static string Convert(CashRegisterCloseEncashmentSetup key) {
            switch (key) {
                case CashRegisterCloseEncashmentSetup.AutoAndPayIn:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupAutoAndPayIn;
                case CashRegisterCloseEncashmentSetup.FullAndPayIn:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupFullAndPayIn;
                case CashRegisterCloseEncashmentSetup.Partial:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupPartial;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(
                        string.Format("CashRegisterCloseEncashmentSetup.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The object.Equals check keeps UnsetValue out of the cast; any non-null value of
            // another type fails the unboxing cast to the enum.
            if (value != null && !object.Equals(value, DependencyProperty.UnsetValue)) {
                return Convert((CashRegisterCloseEncashmentSetup) value);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Display text cannot be turned back into the enum, so two-way bindings through this
            // converter fail.
            throw new NotSupportedException();
        }
    }
}
