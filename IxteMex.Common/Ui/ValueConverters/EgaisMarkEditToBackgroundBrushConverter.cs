/*
 * Chooses the background of a mark editor from its read-only flag and a count bound alongside it.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;

using IxteMex.Common.Ui.Resources.Theme;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class EgaisMarkEditToBackgroundBrushConverter : IMultiValueConverter {
		#region IMultiValueConverter members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			if (values.Length != 2
				|| !(values[0] is bool)
				|| !(values[1] is int)) {
				return DependencyProperty.UnsetValue;
			}

			var isReadOnly = (bool)values[0];
			var actualCount = (int)values[1];

			// Editable fields always use the normal block background, regardless of the count.
			if (!isReadOnly) {
				return ThemeManager.Block_Normal_Background;
			}

			// For read-only fields, counts of 1 or less, zero and negatives included, get the
			// notify value, and 2 or more get the warn value.
			return actualCount <= 1
				? ThemeManager.Message_Notify_Background
					: ThemeManager.Message_Warn_Background;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
