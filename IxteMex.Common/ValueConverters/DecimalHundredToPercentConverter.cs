/*
 * Shows a decimal as a percent string with two decimals and the culture's percent symbol, without
 * multiplying by 100, so in en-US 12.5 becomes "12.50%". ConvertBack strips that symbol and parses
 * the rest with the same culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
	[ValueConversion(typeof (decimal), typeof (string))]
	internal sealed class DecimalHundredToPercentConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.Format(culture, "{0:0.00}" + culture.NumberFormat.PercentSymbol, value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return decimal.Parse(((string) value).Replace(culture.NumberFormat.PercentSymbol, string.Empty), culture);
		}

		#endregion
	}
}
