/*
 * Turns a CorrectionDocumentType value into its localized display string for WPF bindings. The
 * binding-facing Convert turns null or unset input into DependencyProperty.UnsetValue. Otherwise
 * it unboxes the value and hands it to the static Convert, which maps each of the four enum
 * members to a CashPageLocalResources string. The conversion is one-way, so ConvertBack always
 * throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(CorrectionDocumentType), typeof(string))]
    public sealed class CorrectionChequeOperationToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Converter method

        /// <summary>
        /// Usable from code as well as from bindings. Any value outside the four handled members,
        /// such as an integer cast to the enum, raises InvalidEnumArgumentException carrying the
        /// parameter name and the raw numeric value.
        /// </summary>
        public static string Convert(CorrectionDocumentType key)
        {
            switch (key)
            {
                case CorrectionDocumentType.Sale:
                    return CashPageLocalResources.CorrectionChequeDocumentTypeSale;
                case CorrectionDocumentType.SaleRefund:
                    return CashPageLocalResources.CorrectionChequeDocumentTypeSaleRefund;
                case CorrectionDocumentType.Buy:
                    return CashPageLocalResources.CorrectionChequeDocumentBuy;
                case CorrectionDocumentType.BuyRefund:
                    return CashPageLocalResources.CorrectionChequeDocumentBuyRefund;
                default: throw new InvalidEnumArgumentException("key", (int)key, typeof(CorrectionDocumentType));
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || object.Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            return Convert((CorrectionDocumentType)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
