/*
 * Produces the localized caption for a CorrectionChequePaymentType in WPF bindings, handling only
 * cash and electronic payment. Null or unset input comes back as DependencyProperty.UnsetValue so
 * the binding can fall back. Everything else is unboxed and routed through the static Convert,
 * which throws InvalidEnumArgumentException for any other member. ConvertBack is not supported.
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
    [ValueConversion(typeof(CorrectionChequePaymentType), typeof(string))]
    public sealed class CorrectionChequePaymentTypeToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Converter method

        /// <summary>
        /// This switch alone decides which payment kinds can be displayed. An enum member without a
        /// case here makes every binding to that value throw at runtime.
        /// </summary>
        public static string Convert(CorrectionChequePaymentType key)
        {
            switch (key)
            {
                case CorrectionChequePaymentType.CashPayment:
                    return CashPageLocalResources.CorrectionChequePaymentTypeCashPayment;
                case CorrectionChequePaymentType.ElectronicPayment:
                    return CashPageLocalResources.CorrectionChequePaymentTypeElectronicPayment;
                default: throw new InvalidEnumArgumentException(string.Format("CorrectionChequePaymentType.{0} has no converter option.", key));
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || object.Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            return Convert((CorrectionChequePaymentType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
