/*
 * With a string parameter, formats the decimal with "n" plus that precision, so "2" turns 1234.5
 * into "1,234.50" in en-US. Without one, it shows up to three decimals and no grouping.
 * ConvertBack parses with the culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
	[ValueConversion(typeof (decimal), typeof(string))]
	internal sealed class DecimalToStringConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return parameter is string ? ((decimal)value).ToString("n" + (string)parameter, culture) : ((decimal)value).ToString("0.###", culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return decimal.Parse((string)value, culture);
		}

		#endregion
	}
}
