/*
 * Chooses a message background for an EGAIS invoice confirmation status. It checks the value's
 * type first and hands WPF DependencyProperty.UnsetValue for anything else, so the binding can use
 * its fallback.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(EgaisInvoiceItemsConfirmStatus), typeof(Brush))]
    internal sealed class EgaisInvoiceItemsConfirmStatusToBackgroundBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This also catches null, since a null reference is never an
            // EgaisInvoiceItemsConfirmStatus.
            if (!(value is EgaisInvoiceItemsConfirmStatus))
            {
                return DependencyProperty.UnsetValue;
            }
            switch ((EgaisInvoiceItemsConfirmStatus)value)
            {
                // A new invoice returns null, leaving the target without a brush. Confirmed gets
                // the notify background and ConfirmedWithChanges the warning background.
                case EgaisInvoiceItemsConfirmStatus.New:
                return null;
                case EgaisInvoiceItemsConfirmStatus.Confirmed:
                return ThemeManager.Message_Notify_Background;
                case EgaisInvoiceItemsConfirmStatus.ConfirmedWithChanges:
                return ThemeManager.Message_Warn_Background;
                default:
                    // InvalidEnumArgumentException records the argument name, the raw integer
                    // value and the enum type.
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(EgaisInvoiceItemsConfirmStatus));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
