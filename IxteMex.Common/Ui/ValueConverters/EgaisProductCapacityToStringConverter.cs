/*
 * Formats a product capacity decimal as text through DecimalUtils and parses it back with the same
 * culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(decimal), typeof(string))]
	internal sealed class EgaisProductCapacityToStringConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value == null) {
				return string.Empty;
			}

			var capacity = (decimal)value;
			// Zero, like null, displays as an empty string.
			if (capacity == decimal.Zero) {
				return string.Empty;
			}
			// Integral values use only the integer part; other values append the fractional part's
			// formatted text to it.
			if (!DecimalUtils.IsIntegral(capacity)) {
				return DecimalUtils.GetFormattedIntegerAmountPart(capacity, culture) +
				       DecimalUtils.GetFormattedFractionalAmountPart(capacity, culture);
			}
			return DecimalUtils.GetFormattedIntegerAmountPart(capacity, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// Text that is not a valid decimal in the given culture makes decimal.Parse throw.
			return decimal.Parse((string)value, culture);
		}

		#endregion
	}
}
