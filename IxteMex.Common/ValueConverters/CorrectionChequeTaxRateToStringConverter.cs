/*
 * Converts a CorrectionChequeTaxRate into a localized label for one-way WPF bindings. The instance
 * Convert returns DependencyProperty.UnsetValue for null or unset input and otherwise unboxes the
 * value and calls the static Convert. That method's switch covers eight members, each mapped to
 * the CashPageLocalResources property of the matching name. ConvertBack throws
 * NotSupportedException, so the converter only serves display bindings.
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
    [ValueConversion(typeof(CorrectionChequeTaxRate), typeof(string))]
    public sealed class CorrectionChequeTaxRateToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Converter method

        /// <summary>
        /// A plain lookup with no caching. Paired members such as Vat10 and Vat10To110 are separate
        /// cases with separate labels, so neither falls back to the other, and adding a rate means
        /// adding both an enum member and a case here.
        /// </summary>
        public static string Convert(CorrectionChequeTaxRate key)
        {
            switch (key)
            {
                case CorrectionChequeTaxRate.NoVat:
                    return CashPageLocalResources.CorrectionChequeTaxRateNoVat;
                case CorrectionChequeTaxRate.Vat0:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat0;
                case CorrectionChequeTaxRate.Vat10:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat10;
                case CorrectionChequeTaxRate.Vat18:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat18;
                case CorrectionChequeTaxRate.Vat20:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat20;
                case CorrectionChequeTaxRate.Vat10To110:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat10To110;
                case CorrectionChequeTaxRate.Vat18To118:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat18To118;
                case CorrectionChequeTaxRate.Vat20To120:
                    return CashPageLocalResources.CorrectionChequeTaxRateVat20To120;
                // Reached by any member not listed above, for example a value cast from an
                // integer. The message shows the offending value through its ToString.
                default: throw new InvalidEnumArgumentException(string.Format("CorrectionChequeTaxRate.{0} has no converter option.", key));
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || object.Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            return Convert((CorrectionChequeTaxRate)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
