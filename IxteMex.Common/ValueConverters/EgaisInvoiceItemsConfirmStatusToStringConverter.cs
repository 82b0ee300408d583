/*
 * Maps an EGAIS invoice confirmation status to its localized text. The public static Convert holds
 * the three-way mapping and can be called from code directly. The binding Convert adds the null
 * and UnsetValue guard and delegates to it, so both routes give the same string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(EgaisInvoiceItemsConfirmStatus), typeof(string))]
    public sealed class EgaisInvoiceItemsConfirmStatusToStringConverter : IValueConverter
    {
        /// <summary>
        /// New, Confirmed and ConfirmedWithChanges each read their own EgaisLocalResources entry.
        /// </summary>
        public static string Convert(EgaisInvoiceItemsConfirmStatus key)
        {
            switch (key)
            {
                case EgaisInvoiceItemsConfirmStatus.New:
                return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusNew;
                case EgaisInvoiceItemsConfirmStatus.Confirmed:
                return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusConfirmed;
                case EgaisInvoiceItemsConfirmStatus.ConfirmedWithChanges:
                return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusConfirmedWithChanges;
                default:
                    // Any other value throws, with the member name or number in the message.
                    throw new InvalidEnumArgumentException(string.Format("EgaisInvoiceItemsConfirmStatus.{0} has no converter option.", key));
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue returns UnsetValue so the binding's fallback applies; only then
            // is the value unboxed.
            return value == null || object.Equals(value, DependencyProperty.UnsetValue)
                       ? DependencyProperty.UnsetValue
                       : Convert((EgaisInvoiceItemsConfirmStatus) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
