/*
 * Picks a background for an incoming invoice item by comparing its actual amount with its amount.
 * Rows with nothing to compare are left without a highlight.
 */
using System;
using System.Windows;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class EgaisInvoiceItemToBackgroundBrushConverter : IMultiValueConverter {
		#region IMultiValueConverter members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			// Both bound values must arrive with the expected types; otherwise UnsetValue is
			// returned.
			if (values.Length != 2
				|| !(values[0] is decimal)
				|| !(values[1] is IEgaisIncomingInvoiceItemInfoModel)) {
				return DependencyProperty.UnsetValue;
			}

			var item = (IEgaisIncomingInvoiceItemInfoModel)values[1];

			if (item.ActualAmount == decimal.Zero && item.Amount == decimal.Zero) {
				return null;
			}

			// This is checked before the mismatch test, so a beer item with no box marks, Amount
			// 10 and ActualAmount 0 gets no background instead of the warning value.
			if (item.IsBeer && !item.SourceItem.MarksByBox.Any() && item.ActualAmount == decimal.Zero) {
				return null;
			}

			// For example, Amount 12 and ActualAmount 12 give the notify value, while 12 and 11
			// give the warn value.
			return item.ActualAmount != item.Amount
				? ThemeManager.Message_Warn_Background
					: ThemeManager.Message_Notify_Background;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
