/*
 * Converts both ways between a boxed Int32 and its text in the binding culture.
 */
using System;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
	[ValueConversion(typeof (Int32), typeof (String))]
	internal sealed class IntegerToStringConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must be a boxed Int32, or the cast throws.
			return ((Int32) value).ToString(culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Throws FormatException on non-numeric text and OverflowException for numbers outside
			// the Int32 range.
			return Int32.Parse((String) value, culture);
		}

		#endregion
	}
}
