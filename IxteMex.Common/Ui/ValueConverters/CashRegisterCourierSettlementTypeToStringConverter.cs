/*
 * Maps CourierSettlementType to a localized hardware-setup string. The static Convert holds the
 * mapping for direct use, and the binding Convert wraps it. Null and UnsetValue pass through
 * untouched, and ConvertBack is unsupported.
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
    /// Конвертирует <see cref="CourierSettlementType"/> в строку.
    /// </summary>
    [ValueConversion(typeof(CourierSettlementType), typeof(string))]
    public sealed class CashRegisterCourierSettlementTypeToStringConverter: IValueConverter
    {
        /// <summary>
        /// Only FromCashRegister and ActualAddress are handled; every other value throws
        /// InvalidEnumArgumentException, and the attribute silences the analyzer warning about the
        /// unlisted cases.
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        public static string Convert(CourierSettlementType key)
        {
            switch (key)
            {
                case CourierSettlementType.FromCashRegister:
                    return HardwareSetupLocalResources.CourierSettlementTypeFromCashRegister;
                case CourierSettlementType.ActualAddress:
                    return HardwareSetupLocalResources.CourierSettlementTypeActualAddress;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(
                        string.Format("CourierSettlementType.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value must be a boxed CourierSettlementType for the cast to succeed; null
            // and UnsetValue return UnsetValue.
            return value != null && !object.Equals(value, DependencyProperty.UnsetValue)
                ? Convert((CourierSettlementType) value)
                : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a displayed string is never mapped back to the enum.
            throw new NotSupportedException();
        }
    }
}
