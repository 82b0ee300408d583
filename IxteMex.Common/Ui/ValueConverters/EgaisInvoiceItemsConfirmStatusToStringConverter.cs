/*
 * Provides localized text for an EgaisInvoiceItemsConfirmStatus in two ways. Code can call the
 * public static method directly, and bindings use the IValueConverter method that wraps it.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(EgaisInvoiceItemsConfirmStatus), typeof(string))]
	public sealed class EgaisInvoiceItemsConfirmStatusToStringConverter : IValueConverter {
		public static string Convert(EgaisInvoiceItemsConfirmStatus key) {
			switch (key) {
				case EgaisInvoiceItemsConfirmStatus.New:
					return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusNew;
				case EgaisInvoiceItemsConfirmStatus.Confirmed:
					return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusConfirmed;
				case EgaisInvoiceItemsConfirmStatus.ConfirmedWithChanges:
					return EgaisLocalResources.EgaisInvoiceItemsConfirmStatusConfirmedWithChanges;
				default:
					// Unmatched values throw with a message naming the value rather than returning
					// an empty label.
					throw new InvalidEnumArgumentException(string.Format("EgaisInvoiceItemsConfirmStatus.{0} has no converter option.", key));
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Null and UnsetValue pass through as UnsetValue. Any other input is unboxed to the
			// status type, which throws if it cannot be, before the static overload is called.
			return value == null || Equals(value, DependencyProperty.UnsetValue)
				       ? DependencyProperty.UnsetValue
				       : Convert((EgaisInvoiceItemsConfirmStatus)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
