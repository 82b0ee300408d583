/*
 * Maps TaxationSystem to its localized label. Unlike the hardware-setup converters, the labels
 * come from the correction-cheque strings in CashPageLocalResources. The static Convert can be
 * used directly from code, while the binding Convert passes null and UnsetValue through.
 * ConvertBack is unsupported.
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
    /// Конвертирует <see cref="TaxationSystem"/> в строку.
    /// </summary>
    [ValueConversion(typeof(TaxationSystem), typeof(string))]
    public sealed class CashRegisterTaxationSystemToStringConverter: IValueConverter {
        /// <summary>
        /// Six systems are mapped; any other value throws InvalidEnumArgumentException, and the
        /// attribute suppresses the analyzer warning for unlisted enum members.
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        public static string Convert(TaxationSystem key)
        {
            switch (key)
            {
                case TaxationSystem.Common:
                    // Every case reads a CorrectionCheque… resource, so the same text appears
                    // wherever correction cheques show this tax system.
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeCommon;
                case TaxationSystem.Simplified1:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified1;
                case TaxationSystem.Simplified2:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified2;
                case TaxationSystem.SingleTaxOnImputedIncome:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome;
                case TaxationSystem.SingleAgriculturalTax:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleAgriculturalTax;
                case TaxationSystem.Patent:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypePatent;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(
                        string.Format("TaxationSystem.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and UnsetValue return UnsetValue; any other value must be a boxed
            // TaxationSystem or the cast throws.
            return value != null && !object.Equals(value, DependencyProperty.UnsetValue)
                ? Convert((TaxationSystem) value)
                : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Localized text is not parsed back, so only one-way bindings work.
            throw new NotSupportedException();
        }
    }
}
