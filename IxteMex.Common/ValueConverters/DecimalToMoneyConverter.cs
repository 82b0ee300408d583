/*
 * Formats a monetary amount for WPF bindings through CurrencyHelper.MoneyToString. The
 * MoneyDisplayFormat parameter decides whether the currency and the fractional part are forced on,
 * forced off, or left to the helper's defaults. The bound value goes through
 * System.Convert.ToDecimal, so numeric types and parseable strings are accepted, and null becomes
 * 0. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Common.ValueConverters
{
	[ValueConversion(typeof(decimal), typeof(string))]
	public sealed class DecimalToMoneyConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			decimal numberToFormat = System.Convert.ToDecimal(value);

			// A missing parameter, or one of another type, falls back to
			// default(MoneyDisplayFormat), the enum's zero value. Which member that is depends on
			// the enum declaration.
			var moneyDisplayFormat = parameter is MoneyDisplayFormat
				? (MoneyDisplayFormat)parameter
				: default(MoneyDisplayFormat);

			switch (moneyDisplayFormat)
			{
				case MoneyDisplayFormat.SettingsDefined:
					return CurrencyHelper.MoneyToString(numberToFormat);

				case MoneyDisplayFormat.CurrencyRequired:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: true);

				case MoneyDisplayFormat.NumbersOnly:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: false);

				case MoneyDisplayFormat.FractionalPartRequired:
					return CurrencyHelper.MoneyToString(numberToFormat, showFractionalPart: true);

				case MoneyDisplayFormat.RoundToInteger:
					return CurrencyHelper.MoneyToString(numberToFormat, showFractionalPart: false);

				case MoneyDisplayFormat.CurrencyAndFractionalPartRequired:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: true, showFractionalPart: true);

				case MoneyDisplayFormat.CurrencyRequiredRoundToInteger:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: true, showFractionalPart: false);

				case MoneyDisplayFormat.NumbersOnlyFractionalPartRequired:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: false, showFractionalPart: true);

				case MoneyDisplayFormat.NumbersOnlyRoundToInteger:
					return CurrencyHelper.MoneyToString(numberToFormat, showCurrency: false, showFractionalPart: false);

				default:
					// Reached by numeric values that match none of the listed members.
					throw new ArgumentOutOfRangeException("parameter", parameter, "Money format value not supported");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
