/*
 * Maps the confirmation status of an invoice's items to a background: none for New, the notify
 * value for Confirmed and the warn value for ConfirmedWithChanges.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(EgaisInvoiceItemsConfirmStatus), typeof(System.Windows.Media.Brush))]
	internal sealed class EgaisInvoiceItemsConfirmStatusToBackgroundBrushConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Anything that is not this status type, including null, yields UnsetValue.
			if (!(value is EgaisInvoiceItemsConfirmStatus)) {
				return System.Windows.DependencyProperty.UnsetValue;
			}

			switch ((EgaisInvoiceItemsConfirmStatus)value) {
				case EgaisInvoiceItemsConfirmStatus.New:
					return null;
				case EgaisInvoiceItemsConfirmStatus.Confirmed:
					return ThemeManager.Message_Notify_Background;
				case EgaisInvoiceItemsConfirmStatus.ConfirmedWithChanges:
					return ThemeManager.Message_Warn_Background;
				default:
					// Values outside the three named members throw, reporting the argument name,
					// the numeric value and the enum type.
					throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(EgaisInvoiceItemsConfirmStatus));
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
