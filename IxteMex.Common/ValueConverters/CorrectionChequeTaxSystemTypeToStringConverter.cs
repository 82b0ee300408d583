/*
 * Supplies the localized name of a CorrectionChequeTaxSystemType for display in WPF bindings.
 * Binding calls enter through the instance Convert, which turns null and
 * DependencyProperty.UnsetValue into UnsetValue and otherwise unboxes the value for the static
 * Convert. That switch maps six members to CashPageLocalResources strings and rejects all others.
 * Because the static method is public, code outside bindings can reuse the same text. Writing back
 * from the UI is not supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(CorrectionChequeTaxSystemType), typeof(string))]
    public sealed class CorrectionChequeTaxSystemTypeToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Converter method

        public static string Convert(CorrectionChequeTaxSystemType key)
        {
            switch (key)
            {
                case CorrectionChequeTaxSystemType.Common:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeCommon;
                case CorrectionChequeTaxSystemType.Simplified1:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified1;
                case CorrectionChequeTaxSystemType.Simplified2:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified2;
                case CorrectionChequeTaxSystemType.SingleTaxOnImputedIncome:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome;
                case CorrectionChequeTaxSystemType.SingleAgriculturalTax:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleAgriculturalTax;
                case CorrectionChequeTaxSystemType.Patent:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypePatent;
                // A defined member lacking a case, or an undefined numeric value, ends here. The
                // formatted message shows the member name, or the raw number when the value has no
                // name.
                default: throw new InvalidEnumArgumentException(string.Format("CorrectionChequeTaxSystemType.{0} has no converter option.", key));
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || object.Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            return Convert((CorrectionChequeTaxSystemType) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
